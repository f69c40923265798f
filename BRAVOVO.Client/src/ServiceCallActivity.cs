/*
 * Holds one activity line of a service call, read from table SCL5 through the owning call's
 * BRAVOVO connection. Attaching a call, by constructor or by the Scl setter, runs Load, which
 * writes fields directly, so loading raises no events and leaves the dirty flag unchanged. Edits
 * and user-field changes pass through NotifyPropertyChanged, which marks the line dirty, raises
 * PropertyChanged and reports the change to the call.
 */
using BRAVOVO;
using BRAVOVO.Client.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using TelviTix;

namespace BRAVOVO.Client
{
  [DataContract]
  public class ServiceCallActivity : INotifyPropertyChanged, ISupportsUserFields
  {
    /// <summary>
    /// Not a data member itself; it is serialized through the UserFields property, and
    /// OnDeserializedMethod reattaches its change subscription.
    /// </summary>
    protected UserFields userFields;

    [DataMember]
    protected int activityCode = 0;
    [DataMember]
    protected bool loaded;
    [DataMember]
    protected bool dirty;
    /// <summary>
    /// Not serialized, so a deserialized line has no owning call and forwards no changes until Scl
    /// is assigned.
    /// </summary>
    protected ServiceCall scl;
    /// <summary>
    /// -1 marks a line with no SCL5 row yet; Load and the UserFields getter query the table only
    /// when it is 0 or more.
    /// </summary>
    [DataMember]
    protected short lineNum = -1;

    public int ActivityCode
    {
      get => activityCode;
      set
      {
        if (value != activityCode)
        {
          activityCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public short LineNum
    {
      get => lineNum;
    }

    [DataMember]
    public UserFields UserFields
    {
      // Created on first read and assigned through the setter, so the subscription is attached. A
      // stored line with a reachable BRAVOVO gets its saved values, and anything else gets an
      // empty set.
      get => userFields ?? (UserFields = lineNum > -1 && scl?.BRAVOVO != null
        ? new UserFields(scl.BRAVOVO.UFDataRead("SCL5", new[] { "SrvcCallId", "Line" }, new object[] { scl.ServiceCallID, lineNum }))
        : new UserFields()
      );
      protected set
      {
        userFields = value;
        if (userFields != null)
          userFields.PropertyChanged += UserFields_PropertyChanged;
      }
    }

    protected internal ServiceCall Scl
    {
      get => scl;
      set
      {
        scl = value;
        // Attaching a call runs the first load; for a line that is already loaded, Load returns
        // false and nothing changes.
        Load(false, false);
      }
    }

    public ServiceCallActivity() { }

    [OnDeserialized]
    protected void OnDeserializedMethod(StreamingContext context)
    {
      if (userFields != null)
        userFields.PropertyChanged += UserFields_PropertyChanged;
    }

    public ServiceCallActivity(ServiceCall scl, short lineNum)
    {
      this.scl = scl;
      this.lineNum = lineNum;
      Load(false, false);
    }

    protected internal ServiceCallActivity(ServiceCall scl, Dictionary<string, object> properties)
    {
      this.scl = scl;
      Load(properties, null, false);
    }

    /// <summary>
    /// Does not load; the line is read once Scl is assigned.
    /// </summary>
    protected internal ServiceCallActivity(short lineNum)
    {
      this.lineNum = lineNum;
    }

    protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
    {
      // Both keys must be present, or the dictionary indexer throws KeyNotFoundException.
      activityCode = Tools.ConvertValue<int>(properties["ClgID"]);
      lineNum = Tools.ConvertValue<short>(properties["Line"]);
      if (userFields != null)
        UserFields = new UserFields(userFields);
      // A copy stays unloaded, so once detached it is treated as a fresh line by later loads.
      loaded = !copy;
    }

    /// <summary>
    /// Returns false if the line is already loaded and not forced, or if no BRAVOVO is reachable. A new
    /// line without user fields gets the SCL5 definitions.
    /// </summary>
    protected bool Load(bool force, bool copy)
    {
      if ((!loaded || force) && scl?.BRAVOVO != null)
      {
        if (lineNum > -1)
        {
          var properties = scl.BRAVOVO.SapReadRow("SELECT ClgID, Line FROM SCL5 WHERE SrvcCallId = @srvcCallId AND Line = @line", new[] { "@srvcCallId", "@line" }, new object[] { scl.ServiceCallID, lineNum });
          // User fields are read eagerly only for a copy, because Copy then clears scl and the
          // lazy getter could no longer reach the call.
          Load(properties, copy ? scl.BRAVOVO.UFDataRead("SCL5", new[] { "SrvcCallId", "Line" }, new object[] { scl.ServiceCallID, lineNum }) : null, copy);
        }
        else if ((userFields?.Count ?? 0) == 0)
        {
          UserFields = new UserFields(scl.BRAVOVO.UFDataGetDef("SCL5"));
        }
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Reads the given call's line into this instance, then detaches it as a new line. Throws if
    /// the line is already loaded or no BRAVOVO is reachable.
    /// </summary>
    public ServiceCallActivity Copy(ServiceCall scl, short lineNum)
    {
      this.scl = scl;
      this.lineNum = lineNum;
      if (!Load(false, true))
        throw new InvalidOperationException();
      this.lineNum = -1;
      this.scl = null;
      return this;
    }

    public ServiceCallActivity Clone()
      => (ServiceCallActivity)MemberwiseClone();

    /// <summary>
    /// Passes on the user field's own property name, so listeners see that name rather than
    /// UserFields.
    /// </summary>
    protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
      => NotifyPropertyChanged(args.PropertyName);

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      dirty = true;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      scl?.OnActivityChanged(new LineChangedEventArgs<ServiceCallActivity>(this, propertyName));
    }
  }
}
