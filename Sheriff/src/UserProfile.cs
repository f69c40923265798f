/*
 * Shows and edits the signed-in user's profile: name, contact data, role label, signature flag and
 * photo. Photo access goes through Bravovo: PhotoDir reads a base folder from OADP, PhotoPath
 * joins it with the employee's picture name from OHEM, and Photo downloads that file. SavePhoto
 * uploads a file and then writes its name to the employee record so later reads find it. Customers
 * have no photo path, so Photo returns null for them.
 */
using System;
using System.IO;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using Sheriff.Services;

namespace Sheriff.ViewModels
{
  public class UserProfile : SheriffVM
  {
    public UserProfile()
    {
      PageTitle = "Perfil de usuario";
    }

    /// <summary>
    /// Queried on every read; trailing slashes and backslashes are trimmed, and a null result stays
    /// null.
    /// </summary>
    public string PhotoDir => Sb1Tools.SqlReadValue(Bravovo, "SELECT BitmapPath FROM OADP")?.ToString()?.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

    public string PhotoPath
    {
      get
      {
        // Only non-customers are looked up; a missing or empty picture name gives null.
        if (!DataProvider.UserData.IsCustomer)
        {
          var fileName = Sb1Tools.SqlReadValue(Bravovo, $"SELECT picture FROM OHEM WHERE empID = {DataProvider.UserData.Id}")?.ToString();

          if (!string.IsNullOrEmpty(fileName))
            return Path.Combine(PhotoDir, fileName);

          else
            return null;
        }

        else
          return null;
      }
    }

    /// <summary>
    /// HasSignature is computed, so the page calls this after a signature changes to refresh
    /// bindings.
    /// </summary>
    public void UpdateHasSignature() { NotifyPropertyChanged(nameof(HasSignature)); }

    public void SavePhoto(Stream photo)
    {
      // The name depends only on the employee Id, e.g. Id 12 gives Employee_12.jpg.
      var fileName = $"Employee_{DataProvider.UserData.Id}.jpg";

      Bravovo.FileUpload(photo, Path.Combine(PhotoDir, fileName), true);

      var updateOhemDocument = new BobDataRow()
      {
        ObjectType = BoObjectTypes.oEmployeesInfo.ToString(),
        ObjectKey = DataProvider.UserData.Id
      };

      // Only the bare file name is stored; PhotoPath later joins it with PhotoDir.
      updateOhemDocument.Properties["Picture"] = fileName;

      Bravovo.BobDataRowUpdate(updateOhemDocument);
    }

    public bool HasSignature => DataProvider.UserData.HasSignature(Bravovo);

    /// <summary>
    /// Each read downloads the file again.
    /// </summary>
    public Stream Photo
    {
      get
      {
        var source = PhotoPath;

        if (null != source)
          return Bravovo.FileDownload(source);

        else
          return null;
      }
    }
    
    public string CompleteName => DataProvider.UserData.Name;

    public string Email => DataProvider.UserData.Email;

    public string Tel1 => DataProvider.UserData.OtherPhone;

    public string Mobile => DataProvider.UserData.MobilePhone;

    public string Role
    {
      get
      {
        // Maps the codes "C", "S", "Employee" and "Technician" to Spanish labels; any other value
        // throws ArgumentOutOfRangeException.
        switch(DataProvider.UserData.Role)
        {
          case "C":
            return "Cliente";

          case "S":
            return "Proveedor";

          case "Employee":
            return "Empleado";

          case "Technician":
            return "Técnico";

          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }
  }
}
