using System.IO;
using TelviTix;
using Sheriff.Models;
using VmTools;

namespace Sheriff.ViewModels
{
  /// <summary>
  /// Signs a service order for a contact person, or stores the logged-in employee's own signature
  /// when no contact is set. A customer signs as their own contact person of the activity's
  /// customer.
  /// </summary>
  public class CaptureSignature : SheriffVM, IImageSource
  {
    protected ContactPerson cntctPrsn;
    public int CntctCode
    {
      get { return cntctPrsn?.ID ?? 0; }
      set
      {
        // The comparison uses 0 for "no contact", so setting 0 with no contact loaded does
        // nothing, and a code the provider cannot resolve leaves cntctPrsn null and switches to
        // employee-signature mode.
        if (value != (cntctPrsn?.ID ?? 0))
        {
          cntctPrsn = Services.DataProvider.GetContactPerson(value);
          NotifyPropertyChanged(nameof(CntctCode));
          PageTitle = cntctPrsn != null ? "Firmar Orden de Servicio" : "Tomar firma";
          NotifyPropertyChanged(nameof(this.CompleteName));
          NotifyPropertyChanged(nameof(CanShowPdf));
        }
      }
    }
    protected int activityCode;
    protected bool showEmployeeSignature = true;

    public CaptureSignature() { PageTitle = "Tomar firma"; }

    public bool CanShowPdf { get { return ActivityCode > 0 && cntctPrsn != null; } }

    public virtual Stream GetImg() { return ActivityCode > 0 ? Bravovo.GetOrdenDeServicioImg(ActivityCode) : null; }
    public virtual Stream GetPdf() { return ActivityCode > 0 ? Bravovo.GetOrdenDeServicioPdf(ActivityCode, ShowEmployeeSignature) : null; }

    /// <summary>
    /// With a contact, the signature goes onto the service order for ActivityCode. Without one, it
    /// is upserted into the employee table for the current company and user, and a new employee row
    /// starts with Available = 0; a customer's signature is never stored as an employee's.
    /// </summary>
    public void Save(Stream signature, bool endDocument)
    {
      if (cntctPrsn != null) Bravovo.SignOrdenDeServicio(ActivityCode, signature, cntctPrsn.ID, endDocument, ShowEmployeeSignature);
      else if (Services.DataProvider.UserData.IsCustomer) throw new System.ApplicationException("Solo puede firmar órdenes de servicio.");
      else Bravovo.SqlExecute($@"IF 0 < (SELECT COUNT (*) FROM SheriffApp.dbo.Employees WHERE CompanyID = {Services.DataProvider.UserData.CompanyID} AND UserID = {Services.DataProvider.UserData.Id}) BEGIN
     UPDATE SheriffApp.dbo.Employees SET Signature = @signature WHERE CompanyID = {Services.DataProvider.UserData.CompanyID} AND UserID = {Services.DataProvider.UserData.Id}
   END ELSE
     INSERT INTO SheriffApp.dbo.Employees (CompanyID, [User], UserID, Signature, Available) VALUES ({Services.DataProvider.UserData.CompanyID}, @userName, {Services.DataProvider.UserData.Id}, @signature, 0)", new[] { "@signature", "@userName" }, new object[] { signature.ToArray(), Services.DataProvider.UserData.Email }, 30);
    }

    public bool ShowEmployeeSignature { get { return showEmployeeSignature; } set { showEmployeeSignature = value; } }

    protected virtual void OnActivityCodeChanged()
    {
      // A null from the provider keeps the default of showing the employee signature. Codes of
      // zero or less leave the current value untouched.
      if (ActivityCode > 0) ShowEmployeeSignature = Services.DataProvider.GetShowEmployeeSignature(ActivityCode) ?? true;
      // A customer's contact is found as RequestService finds it; the cast throws if no row matches.
      if (ActivityCode > 0 && Services.DataProvider.UserData.IsCustomer)
        CntctCode = (int)Bravovo.SqlReadValue("SELECT TOP 1 T1.CntctCode FROM OCLG AS T0 INNER JOIN OCPR AS T1 ON T1.CardCode = T0.CardCode WHERE T0.ClgCode = @activityCode AND T1.E_MailL = @email",
          new[] { "@activityCode", "@email" }, new object[] { ActivityCode, Services.DataProvider.UserData.Email });
    }

    /// <summary>
    /// OnActivityCodeChanged runs before the GetImg, GetPdf and CanShowPdf notifications, so views
    /// re-fetch the PDF with the updated ShowEmployeeSignature.
    /// </summary>
    public int ActivityCode { get { return activityCode; } set { if (value != activityCode) { activityCode = value; NotifyPropertyChanged(nameof(ActivityCode)); OnActivityCodeChanged(); NotifyPropertyChanged(nameof(GetImg)); NotifyPropertyChanged(nameof(GetPdf)); NotifyPropertyChanged(nameof(this.CanShowPdf)); } } }
    public string CompleteName { get { return cntctPrsn != null ? cntctPrsn.ToString() : Services.DataProvider.UserData.Name; } }
  }
}
