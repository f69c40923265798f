/*
 * Presents a support call: assigning ID reads the call's insID from OSCL into InsID, and assigning
 * InsID loads Employees for it, so setting ID alone fills the view model. MakeCallCommand raises
 * MakeCall for a listener.
 */
using System;
using System.Collections.Generic;
using BRAVOVO.Client;
using VmTools;
using Ns = Sheriff;

namespace Sheriff.ViewModels
{
  public class CallSupport : SheriffVM
  {
    protected IList<PhoneCall> employees;
    protected int id;
    protected int insID;
    protected System.Windows.Input.ICommand makeCallCommand;

    public CallSupport() { PageTitle = "Llamar a soporte"; }

    public CallSupport(int callID) : this() { ID = callID; }

    /// <summary>
    /// Passes the current ID and InsID with an hours unit and a count of 1, so both should be set
    /// before calling.
    /// </summary>
    public int Schedule() { return Bravovo.AutoSchedule(ID, InsID, BRAVOVO.Client.Models.BoDurations.du_Hours, 1); }
    public IList<PhoneCall> Employees { get { return employees; } set { SetProperty(ref employees, value, nameof(Employees)); } }

    /// <summary>
    /// The unboxing cast throws unless the query returns a boxed int.
    /// </summary>
    [DataAccess.QueryParameter(true)] public int ID { get { return id; } set { SetProperty(ref id, value, nameof(ID), () => InsID = (int) Bravovo.SqlReadValue($"SELECT insID FROM OSCL WHERE callID = {ID}")); } }

    public int InsID { get { return insID; } set { SetProperty(ref insID, value, nameof(InsID), () => Employees = PhoneCall.PhoneCallsByInsID(Bravovo, InsID)); } }

    /// <summary>
    /// The command's parameter is ignored, and the event always carries this view model as sender.
    /// </summary>
    public System.Windows.Input.ICommand MakeCallCommand { get { return makeCallCommand ?? (makeCallCommand = new Command(phoneCall => OnMakeCall(this, new EventArgs()))); } }
    public event EventHandler MakeCall;
    protected virtual void OnMakeCall(object sender, EventArgs e) { MakeCall?.Invoke(sender, e); }
  }
}
