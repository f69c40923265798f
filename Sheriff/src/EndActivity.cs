/*
 * Backs the screen that closes out a service activity. Setting CallID reads the call's type and
 * the equipment's warranty status. From these it presets the problem subtype, whether the call is
 * closed and whether the work is billable, and decides which of those choices the view shows. The
 * user then gives notes, remarks, spare-part and measuring-equipment answers, end time and
 * transport duration. SaveActivityCommand becomes executable once the required answers are present
 * and raises SaveActivity. Save, which takes the device position, folds the extra answers into the
 * notes text and sends everything to the client's EndActivity in one call.
 */
using Sheriff.Models;
using Sheriff.Services;
using DataAccess;
using TelviTix;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using VmTools;

namespace Sheriff.ViewModels
{
    public class EndActivity : ReadOnlyDboSheriffVM<EndActivity, int>
    {
        [QueryParameter(true)]
        public int ID
        {
            get => GetProperty<int>();
            set => SetProperty(value);
        }
        public int? CallID
        {
            get => GetProperty<int?>();
            // Changing the call id runs CallIDChanged, which queries the database to set the
            // presets.
            set => SetProperty(value, CallIDChanged);
        }
        [NonQueryParameter]
        public short? ProSubType
        {
            get => proSubType;
            // Zero is stored as null, meaning no subtype, and every change re-checks whether
            // saving is allowed.
            set => SetProperty(ref proSubType, value == 0 ? null : value, UpdateSaveActivity);
        }
        protected short? proSubType;

        protected virtual void CallIDChanged()
        {
            // A null id, or a query that returns no row, skips every preset and leaves the current
            // values.
            if (CallID.HasValue)
            {
                // One round trip returns two columns. CanPutInternalSN is true only when the
                // call's equipment has a blank or null internal serial number, and false when no
                // equipment row matches. CallType falls back to 0 when the call has none.
                var data = Bravovo.SqlReadRow($"SELECT CAST(ISNULL((SELECT CASE WHEN '' = ISNULL(internalSN, '') THEN 1 ELSE 0 END FROM OINS WHERE insID = (SELECT insID FROM OSCL WHERE callID = {CallID})), 0) AS bit) AS CanPutInternalSN, (SELECT ISNULL(callType, 0) FROM OSCL WHERE callID = {CallID}) AS CallType");
                if (data != null)
                {
                    CanPutInternalSN = (bool)data["CanPutInternalSN"];
                    short callType = (short)data["CallType"];
                    // Only supervisory calls let the user pick the subtype; other call types get a
                    // fixed subtype below, with unlisted types falling to Desarrollo.
                    ShowProSubType = (short)CallTypes.Supervisoria == callType;
                    if (!ShowProSubType)
                    {
                        switch (callType)
                        {
                            case (short)CallTypes.Reclamo:
                                ProSubType = (short)ProblemSubTypeEnum.MantenimientoPreventivo;
                                break;
                            case (short)CallTypes.EjecucionSinCostoGarantia:
                                ProSubType = (short)ProblemSubTypeEnum.ERR01;
                                break;
                            case (short)CallTypes.EjecucionSinCosto:
                                ProSubType = (short)ProblemSubTypeEnum.Otros;
                                break;
                            case (short)CallTypes.EjecucionGestionCobranza:
                                ProSubType = (short)ProblemSubTypeEnum.ERR02;
                                break;
                            case (short)CallTypes.EjecucionTecnica:
                            default:
                                ProSubType = (short)ProblemSubTypeEnum.Desarrollo;
                                break;
                        }
                    }
                    // Closing the call is offered only for supervisory calls, where it is also
                    // preselected; for other calls CloseCall keeps its previous value.
                    CanCloseCall = ShowProSubType;
                    if (CanCloseCall) this.CloseCall = true;

                    // The equipment id is read on its own to feed the warranty query.
                    var insID = (int)Bravovo.SqlReadValue("SELECT insID FROM OSCL WHERE callID = @callID", new string[] { "@callID" }, new object[] { CallID });
                    // The query yields 0 when the equipment has an active regular contract, 1 when
                    // it has an active warranty contract, and 2 otherwise; active means status A
                    // and neither terminated nor ended before now. A result of 2 becomes 1 when
                    // the equipment's own start and end dates, or those of its first active
                    // contract line, form a range ending after now. So equipment whose dates run
                    // to next month counts as warranty without a warranty contract.
                    var wty = (WarrantyStatusEnum)(int)Bravovo.SqlReadValue(@"SELECT (SELECT CASE WHEN ContractStatus = 2/*Por Cobrar*/ THEN (CASE WHEN StartDate IS NOT NULL AND EndDate IS NOT NULL AND StartDate < EndDate AND EndDate > GETDATE() THEN 1/*Garantía*/ ELSE 2/*Por Cobrar*/ END) ELSE ContractStatus END) AS WarrantyStatus FROM (SELECT ContractStatus, ISNULL(StartDate, (SELECT StartDate FROM CTR1 AS X0 WHERE X0.InsID = Z0.ID AND X0.ContractID = Z0.contractID)) AS StartDate, ISNULL(EndDate, (SELECT EndDate FROM CTR1 AS X0 WHERE X0.InsID = Z0.ID AND X0.ContractID = Z0.contractID)) AS EndDate FROM (SELECT W0.insID AS ID, (SELECT TOP 1 X0.ContractID FROM CTR1 AS X0 INNER JOIN OCTR AS X1 ON X1.ContractID = X0.ContractID WHERE (NOT (X0.TermDate IS NOT NULL AND X0.TermDate < GETDATE()) AND NOT (X0.EndDate < GETDATE())) AND X1.[Status] = 'A' AND X0.InsID = W0.insID) AS contractID, (SELECT CASE WHEN (SELECT COUNT(X0.ContractID) FROM CTR1 AS X0 INNER JOIN OCTR AS X1 ON X1.ContractID = X0.ContractID WHERE (NOT (X0.TermDate IS NOT NULL AND X0.TermDate < GETDATE()) AND NOT (X0.EndDate < GETDATE())) AND X1.[Status] = 'A' AND X1.SrvcType = 'R' AND X0.InsID = Y0.insID) > 0 THEN 0/*Contrato regular*/ ELSE CASE WHEN (SELECT COUNT(X0.ContractID) FROM CTR1 AS X0 INNER JOIN OCTR AS X1 ON X1.ContractID = X0.ContractID WHERE (NOT (X0.TermDate IS NOT NULL AND X0.TermDate< GETDATE()) AND NOT (X0.EndDate < GETDATE())) AND X1.[Status] = 'A' AND X1.SrvcType = 'W' AND X0.InsID = Y0.insID) > 0 THEN 1/*Contrato de garantía*/ ELSE 2/*Por cobrar*/ END END FROM OINS AS Y0 WHERE Y0.insID = W0.insID) AS ContractStatus, U_Inicdate AS StartDate, U_FinDate AS EndDate FROM OINS AS W0 WHERE W0.insID = @insID) AS Z0) AS Y0", new string[] { "@insID" }, new object[] { insID });
                    if (ShowProSubType)
                    {
                        // Supervisory call: billable defaults to true, and the choice is shown
                        // only under warranty.
                        ShowBillable = wty == WarrantyStatusEnum.Garantia;
                        this.Billable = true;
                    }
                    else if ((short)CallTypes.Reclamo == callType)
                    {
                        // Claim call: billable depends on warranty alone, and ShowBillable is not
                        // changed here.
                        if (wty == WarrantyStatusEnum.Garantia) this.Billable = false;
                        else this.Billable = true;
                    }
                    else
                    {
                        // Any other call: the choice is shown, and warranty work defaults to not
                        // billable.
                        ShowBillable = true;
                        if (wty == WarrantyStatusEnum.Garantia) this.Billable = false;
                        else this.Billable = true;
                    }
                }
            }
        }
        [NonQueryParameter]
        public bool CanCloseCall
        {
            get => canCloseCall;
            set => SetProperty(ref canCloseCall, value);
        }
        protected bool canCloseCall;
        [NonQueryParameter]
        public bool ShowBillable
        {
            get => showBillable;
            set => SetProperty(ref showBillable, value);
        }
        protected bool showBillable;
        [NonQueryParameter]
        public bool CanPutInternalSN
        {
            get => canPutInternalSN;
            set => SetProperty(ref canPutInternalSN, value);
        }
        protected bool canPutInternalSN;
        [NonQueryParameter]
        public bool ShowProSubType
        {
            get => showProSubType;
            set => SetProperty(ref showProSubType, value);
        }
        protected bool showProSubType;
        public bool Closed
        {
            get => GetProperty<bool>();
            set => SetProperty(value, UpdateSaveActivity);
        }
        public string Notes
        {
            get => GetProperty<string>();
            set => SetProperty(value, UpdateSaveActivity);
        }
        [NonQueryParameter]
        public string Remarks
        {
            get => remarks;
            set => SetProperty(ref remarks, value, UpdateSaveActivity);
        }
        protected string remarks;
        [NonQueryParameter]
        public bool RequiringSpareParts
        {
            get => requiringSpareParts;
            set => SetProperty(ref requiringSpareParts, value);
        }
        protected bool requiringSpareParts;
        [NonQueryParameter]
        public string InternalSN
        {
            get => internalSN;
            set => SetProperty(ref internalSN, value);
        }
        protected string internalSN;
        [NonQueryParameter]
        public DateTime EndDate
        {
            get => endDate;
            set => SetProperty(ref endDate, value);
        }
        protected DateTime endDate;
        [NonQueryParameter]
        public decimal? TransportDuration
        {
            get => transportDuration;
            set => SetProperty(ref transportDuration, value);
        }
        protected decimal? transportDuration;

        protected BoDurations transportDurationType;

        [NonQueryParameter]
        public ActivityDuration TransportDurationType
        {
            // Each read wraps the stored duration kind in a new ActivityDuration, while the setter
            // keeps only its ID.
            get => new ActivityDuration(transportDurationType);
            set => SetProperty(ref transportDurationType, value.ID);
        }
        [NonQueryParameter]
        public TimeSpan EndTime
        {
            get => endTime;
            set => SetProperty(ref endTime, value);
        }
        protected TimeSpan endTime;
        [NonQueryParameter]
        public DateTime UserEndDate
        {
            // Combines the chosen date with the chosen time of day; this is the end moment Save
            // sends.
            get => Tools.SetTime(EndDate, EndTime);
        }
        [NonQueryParameter]
        public List<SparePart> SpareParts
        {
            get => spareParts;
            set => SetProperty(ref spareParts, value);
        }
        protected List<SparePart> spareParts;
        [NonQueryParameter]
        public List<MeasuringEquipment> MeasuringEquipments { get; set; } = DataProvider.GetMeasuringEquipments().ToList();
        [NonQueryParameter]
        public bool? HasMeasuringEquipments
        {
            get => hasMeasuringEquipments;
            set => SetProperty(ref hasMeasuringEquipments, value, HasMeasuringEquipmentsChanged);
        }
        protected virtual void HasMeasuringEquipmentsChanged()
        {
            // Both checkbox properties derive from HasMeasuringEquipments, so both are
            // re-announced, and saving needs the answer to be non-null.
            this.OnPropertyChanged("NoMeasuringEquipments");
            this.OnPropertyChanged("WithMeasuringEquipments");
            this.UpdateSaveActivity();
        }
        protected bool? hasMeasuringEquipments;
        [NonQueryParameter]
        public bool NoMeasuringEquipments
        {
            // HasMeasuringEquipments has three states: null (unanswered), false (none used) or
            // true (some used). This checkbox reads true only for false.
            get => !(hasMeasuringEquipments ?? true);
            set
            {
                // Unticking No while With is also unticked resets the answer to null; otherwise a
                // real change sets the opposite value, so ticking No from null gives false.
                if (!value && !WithMeasuringEquipments) HasMeasuringEquipments = null;
                else if (value != NoMeasuringEquipments) HasMeasuringEquipments = !value;
            }
        }
        [NonQueryParameter]
        public bool WithMeasuringEquipments
        {
            get => hasMeasuringEquipments ?? false;
            set
            {
                // Mirror of NoMeasuringEquipments: unticking With while No is unticked resets to
                // null.
                if (!value && !NoMeasuringEquipments) HasMeasuringEquipments = null;
                else if (value != hasMeasuringEquipments)
                {
                    // Ticking With from null or false sets true and then raises
                    // SetMeasuringEquipments.
                    HasMeasuringEquipments = value;
                    WithMeasuringEquipmentsChanged();
                }
            }
        }
        protected virtual void WithMeasuringEquipmentsChanged()
        {
            if (WithMeasuringEquipments) OnSetMeasuringEquipments(this, new EventArgs());
        }
        [NonQueryParameter]
        public bool? CloseCall
        {
            get => closeCall;
            set => SetProperty(ref closeCall, value);
        }
        protected bool? closeCall;
        [NonQueryParameter]
        public bool? Billable
        {
            get => billable;
            set => SetProperty(ref billable, value);
        }
        protected bool? billable;
        [NonQueryParameter]
        public ICommand SaveActivityCommand
        {
            // Executing only raises SaveActivity; the write itself happens in Save. It can run
            // once the activity exists and is open, notes and remarks are nonempty and the
            // measuring-equipment question is answered. The Closed, Notes, Remarks, ProSubType and
            // HasMeasuringEquipments setters refresh its enabled state.
            get => saveActivityCommand ?? (saveActivityCommand = new Command(() => OnSaveActivity(this, EventArgs.Empty),
                () => ID > 0 && !Closed && Notes?.Length > 0 && Remarks?.Length > 0 && HasMeasuringEquipments.HasValue));
        }
        protected ICommand saveActivityCommand;
        /// <summary>
        /// The getter creates a Command, so the cast matches it.
        /// </summary>
        protected virtual void UpdateSaveActivity() => ((Command)SaveActivityCommand).ChangeCanExecute();

        public virtual void Save(double latitude, double longitude, double? altitude)
        {
            // The text appended to the notes is built back to front: first the optional
            // spare-parts sentence and the remarks, then the measuring-equipment line is put in
            // front.
            var attch = (RequiringSpareParts ? "\nSe estará enviando una cotización para la compra repuestos." : "") +
                    "\nObservaciones: \n" + Remarks;
            if (HasMeasuringEquipments.Value)
            {
                // Selected items are joined one per line using their string form.
                attch = "\nSe utilizaron los siguientes equipos de medición:\n" + string.Join("\n", (from item in MeasuringEquipments where item.Selected select item)) + attch;
            }
            else
            {
                attch = "\nNo se utilizaron equipos de medición.\n" + attch;
                // When none were used, earlier ticks are cleared so the item flags match the
                // answer.
                MeasuringEquipments.ForEach(item => item.Selected = false);
            }
            // Notes are cut so that notes plus the appended text stay within 64000 characters; for
            // example, 300 characters of appended text leave room for 63700 of notes.
            // HasMeasuringEquipments and TransportDuration must hold values here, since .Value
            // throws on null. The transport time is converted from the chosen unit into hours.
            Bravovo.EndActivity(ID, TelviTix.StringTools.Left(Notes, 64000 - attch.Length) + attch, latitude, longitude, altitude,
                RequiringSpareParts, InternalSN, ProSubType, UserEndDate, (decimal)Sb1Tools.TimeSpanFromDuration(TransportDurationType.ID, TransportDuration.Value).TotalHours,
                HasMeasuringEquipments.Value ? (from item in MeasuringEquipments where item.Selected select item.Description).ToArray() : new string[0],
                Billable, CloseCall);
        }

        /// <summary>
        /// Raised by SaveActivityCommand; this class never calls Save on its own.
        /// </summary>
        public event EventHandler SaveActivity;
        protected virtual void OnSaveActivity(object sender, EventArgs e)
        {
            SaveActivity?.Invoke(sender, e);
        }
        /// <summary>
        /// Raised when With measuring equipment is newly ticked.
        /// </summary>
        public event EventHandler SetMeasuringEquipments;
        protected virtual void OnSetMeasuringEquipments(object sender, EventArgs e)
        {
            SetMeasuringEquipments?.Invoke(sender, e);
        }
    }
}
