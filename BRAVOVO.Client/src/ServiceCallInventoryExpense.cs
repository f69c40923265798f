/*
 * Represents one inventory-expense line of a service call: a document reference read from table
 * SCL4 through the owning call's BRAVOVO connection. Attaching a call, by constructor or by the
 * Scl setter, runs Load, which fills the fields directly, so loading raises no events and leaves
 * the dirty flag unchanged. Edits through the setters and changes inside the user-field set pass
 * through NotifyPropertyChanged, which marks the line dirty, raises PropertyChanged and reports
 * the change to the call. The Object and StckTrnDir column texts are turned into enums through the
 * two static lookup tables at the end.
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
  public class ServiceCallInventoryExpense : INotifyPropertyChanged, ISupportsUserFields
  {
    [DataMember]
    protected int docEntry;
    [DataMember]
    protected int documentNumber;
    [DataMember]
    protected DateTime? documentPostingDate;
    [DataMember]
    protected BoSvcEpxDocTypes? documentType;
    [DataMember]
    protected BoStckTrnDir? stockTransferDirection;
    /// <summary>
    /// Serialized only through the UserFields property; OnDeserializedMethod reattaches its change
    /// subscription.
    /// </summary>
    protected UserFields userFields;
    [DataMember]
    protected bool loaded;
    [DataMember]
    protected bool dirty;
    /// <summary>
    /// Owning call. It is not serialized, so a deserialized line reports changes only after Scl is
    /// set again.
    /// </summary>
    protected ServiceCall scl;
    /// <summary>
    /// -1 means the line has no SCL4 row yet, which makes Load take the new-line branch and makes
    /// the UserFields getter return an empty set.
    /// </summary>
    [DataMember]
    protected short lineNum = -1;

    public int DocEntry
    {
      get => docEntry;
      set
      {
        if (value != docEntry)
        {
          docEntry = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int DocumentNumber
    {
      get => documentNumber;
      set
      {
        if (value != documentNumber)
        {
          documentNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Read-only: only Load sets it, from the DocPstDate column.
    /// </summary>
    public DateTime? DocumentPostingDate
    {
      get => documentPostingDate;
    }

    public BoSvcEpxDocTypes? DocumentType
    {
      get => documentType;
      set
      {
        if (value != documentType)
        {
          documentType = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Set by the constructors and by Load, and reset to -1 by Copy.
    /// </summary>
    public short LineNum
    {
      get => lineNum;
    }

    public BoStckTrnDir? StockTransferDirection
    {
      get => stockTransferDirection;
      set
      {
        if (value != stockTransferDirection)
        {
          stockTransferDirection = value;
          NotifyPropertyChanged();
        }
      }
    }


    [DataMember]
    public UserFields UserFields
    {
      // Lazy: the first read assigns through the setter so the subscription is made. For a stored
      // line it queries the SCL4 user-field values on that first access, which also happens when
      // the property is serialized.
      get => userFields ?? (UserFields = lineNum > -1 && scl?.BRAVOVO != null 
        ? new UserFields(scl.BRAVOVO.UFDataRead("SCL4", new[] {"SrcvCallID", "Line"}, new object[] {scl.ServiceCallID, lineNum}))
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
        // Attaching a call runs the first load; if the line is already loaded, Load returns false
        // and nothing changes.
        Load(false, false);
      }
    }

    public ServiceCallInventoryExpense() { }

    [OnDeserialized]
    protected void OnDeserializedMethod(StreamingContext context)
    {
      if (userFields != null)
        userFields.PropertyChanged += UserFields_PropertyChanged;
    }

    public ServiceCallInventoryExpense(ServiceCall scl, short lineNum)
    {
      this.scl = scl;
      this.lineNum = lineNum;
      Load(false, false);
    }

    protected internal ServiceCallInventoryExpense(ServiceCall scl, Dictionary<string, object> properties)
    {
      this.scl = scl;
      // The row comes from the caller, so no query runs and no user fields are read here; the
      // getter fetches them later.
      Load(properties, null, false);
    }

    /// <summary>
    /// Leaves the line unloaded until Scl is assigned.
    /// </summary>
    protected internal ServiceCallInventoryExpense(short lineNum)
    {
      this.lineNum = lineNum;
    }

    protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
    {
      docEntry = Tools.ConvertValue<int>(properties["DocAbs"]);
      documentNumber = Tools.ConvertValue<int>(properties["DocNumber"]);
      documentPostingDate = Tools.ConvertValue<DateTime?>(properties["DocPstDate"]);
      // The Object column holds a document type code as text, resolved through svcEpxDocTypes.
      documentType = Tools.ConvertValue2<string, BoSvcEpxDocTypes>(properties["Object"], svcEpxDocTypes);
      // Direct unbox: the value must be boxed as a short, because a boxed int would throw
      // InvalidCastException.
      lineNum = (short)properties["Line"];
      stockTransferDirection = Tools.ConvertValue<string, BoStckTrnDir>(properties["StckTrnDir"], stckTrnDirs);
      if (userFields != null)
        UserFields = new UserFields(userFields);
      // For a copy, loaded stays false, so the detached line is treated as new when it is attached
      // later.
      loaded = !copy;
    }

    /// <summary>
    /// Returns false if the line is already loaded and not forced, or if no BRAVOVO is reachable. User
    /// fields are read here only for a copy; otherwise the getter reads them on demand.
    /// </summary>
    protected bool Load(bool force, bool copy)
    {
      if ((!loaded || force) && scl?.BRAVOVO != null)
      {
        if (lineNum > -1)
        {
          var properties = scl.BRAVOVO.SapReadRow("SELECT DocAbs, DocNumber, DocPstDate, Object, Line, StckTrnDir FROM SCL4 WHERE SrcvCallID = @srcvCallID AND Line = @line", new[] { "@srcvCallID", "@line" }, new object[] { scl.ServiceCallID, lineNum });
          // Only a copy reads user fields here, because after detaching it has no call from which
          // the getter could read them.
          Load(properties, copy ? scl.BRAVOVO.UFDataRead("SCL4", new[] { "SrcvCallID", "Line" }, new object[] { scl.ServiceCallID, lineNum }) : null, copy);
        }
        else if ((userFields?.Count ?? 0) == 0)
        {
          UserFields = new UserFields(scl.BRAVOVO.UFDataGetDef("SCL4"));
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
    public ServiceCallInventoryExpense Copy(ServiceCall scl, short lineNum)
    {
      this.scl = scl;
      this.lineNum = lineNum;
      if (!Load(false, true))
        throw new InvalidOperationException();
      this.lineNum = -1;
      this.scl = null;
      return this;
    }

    public ServiceCallInventoryExpense Clone()
      => (ServiceCallInventoryExpense)MemberwiseClone();
    
    protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
      => NotifyPropertyChanged(args.PropertyName);

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      dirty = true;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      // Skipped when no call is attached, so edits on a detached copy are raised only through
      // PropertyChanged.
      scl?.OnExpenseChanged(new LineChangedEventArgs<ServiceCallInventoryExpense>(this, propertyName));
    }

    /// <summary>
    /// Keys are the text stored in the Object column; each maps to one BoSvcEpxDocTypes value.
    /// </summary>
    protected static readonly Dictionary<string, BoSvcEpxDocTypes> svcEpxDocTypes = new Dictionary<string, BoSvcEpxDocTypes>()
    {
      { "13",        BoSvcEpxDocTypes.edt_Invoice },
      { "14",        BoSvcEpxDocTypes.edt_CreditMemo },
      { "15",        BoSvcEpxDocTypes.edt_Delivery },
      { "16",        BoSvcEpxDocTypes.edt_Return },
      { "17",        BoSvcEpxDocTypes.edt_Order },
      { "18",        BoSvcEpxDocTypes.edt_AP_Invoice },
      { "19",        BoSvcEpxDocTypes.edt_AP_CreditMemo },
      { "20",        BoSvcEpxDocTypes.edt_GoodsReceipt },
      { "21",        BoSvcEpxDocTypes.edt_GoodsReturn },
      { "22",        BoSvcEpxDocTypes.edt_PurchaseOrder },
      { "23",        BoSvcEpxDocTypes.edt_Quotation },
      { "67",        BoSvcEpxDocTypes.edt_StockTransfer },
      { "163",       BoSvcEpxDocTypes.edt_AP_CorrectionInvoice },
      { "165",       BoSvcEpxDocTypes.edt_AR_CorrectionInvoice },
      { "540000006", BoSvcEpxDocTypes.edt_PurchaseQuotation }
    };
    /// <summary>
    /// Keys are the single-letter StckTrnDir column values, mapped to the two transfer directions.
    /// </summary>
    protected static readonly Dictionary<string, BoStckTrnDir> stckTrnDirs = new Dictionary<string, BoStckTrnDir>()
    {
      { "T", BoStckTrnDir.bos_TransferToTechnician },
      { "N", BoStckTrnDir.bos_TransferFromTechnician }
    };
  }
}
