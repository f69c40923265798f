/*
 * Shows one card row from OINS, loaded by BaseQuery and kept in a name-keyed store through
 * GetProperty and SetProperty. Calls and Contracts build fresh lists filtered by the card's ID.
 * RequestServiceCommand raises RequestService for a listener. It is enabled only for customers
 * while Status is active, and it is re-evaluated when Status is set or Refresh reloads the row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DataAccess;
using Ns = Sheriff;
using BRAVOVO.Client.Models;
using Sheriff.Models;
using Sheriff.Services;
using VmTools;

namespace Sheriff.ViewModels
{
  public class Card : ReadOnlyDboSheriffVM<Card, int>
  {
    protected ICommand requestServiceCommand;

    public Card() : base(BaseQuery) { PageTitle = "Equipo"; }
    /// <summary>
    /// Takes an already fetched row: this() runs first with BaseQuery, then the dictionary is
    /// assigned to data.
    /// </summary>
    public Card(Dictionary<string, object> data) : this() { this.data = data; }
    public Card(int equipmentCardNum) : base(BaseQuery, equipmentCardNum) { PageTitle = "Equipo"; }

    /// <summary>
    /// A new Calls object is built on each get, and null is returned while ID is 0 or below, such
    /// as before a row is loaded.
    /// </summary>
    public Ns.Models.Calls Calls { get { return ID > 0 ? new Ns.Models.Calls(Bravovo) { Filter = $"InsID = {ID}" } : null; } }
    /// <summary>
    /// Unlike Calls, this Filter carries a join on CTR1, which selects contracts whose lines
    /// include this card.
    /// </summary>
    public Ns.Models.Contracts Contracts { get { return ID > 0 ? new Ns.Models.Contracts(Bravovo) { Filter = $"INNER JOIN CTR1 AS T1 ON T1.ContractID = ID WHERE T1.insID = {ID}" } : null; } }

    [DataAccess.QueryParameter(true)] public int ID { get { return GetProperty<int>(nameof(ID)); } set { SetProperty(value, nameof(ID)); } }
    public BoSerialNumberStatus Status { get { return GetProperty<BoSerialNumberStatus>(nameof(Status)); } set { SetProperty(value, nameof(Status), UpdateRequestService); } }
    public string CardCode { get { return GetProperty<string>(nameof(CardCode)); } set { SetProperty(value, nameof(CardCode)); } }
    public string CardName { get { return GetProperty<string>(nameof(CardName)); } set { SetProperty(value, nameof(CardName)); } }
    public int Departamento { get { return GetProperty<int>(nameof(Departamento)); } set { SetProperty(value, nameof(Departamento)); } }
    public string ItemCode { get { return GetProperty<string>(nameof(ItemCode)); } set { SetProperty(value, nameof(ItemCode)); } }
    public string ItemName { get { return GetProperty<string>(nameof(ItemName)); } set { SetProperty(value, nameof(ItemName)); } }
    public string ManufSN { get { return GetProperty<string>(nameof(ManufSN)); } set { SetProperty(value, nameof(ManufSN)); } }
    public string InternalSN { get { return GetProperty<string>(nameof(InternalSN)); } set { SetProperty(value, nameof(InternalSN)); } }
    /// <summary>
    /// Taken with TOP 1 from this card's CTR1 lines that count as active, or null when there is
    /// none.
    /// </summary>
    public int? ContractID { get { return GetProperty<int?>(nameof(ContractID)); } set { SetProperty(value, nameof(ContractID)); } }
    /// <summary>
    /// 0 when an active regular contract (type R) covers the card, otherwise 1 for an active
    /// warranty contract (type W), otherwise 2.
    /// </summary>
    public WarrantyStatusEnum? ContractStatus { get { return GetProperty<WarrantyStatusEnum?>(nameof(ContractStatus)); } set { SetProperty(value, nameof(ContractStatus)); } }
    /// <summary>
    /// Equals ContractStatus, except that 2 becomes 1 when StartDate precedes EndDate and EndDate
    /// is still ahead. For example, ContractStatus 2 with dates from last month to next month gives
    /// 1.
    /// </summary>
    public WarrantyStatusEnum? WarrantyStatus { get { return GetProperty<WarrantyStatusEnum?>(nameof(WarrantyStatus)); } set { SetProperty(value, nameof(WarrantyStatus)); } }
    /// <summary>
    /// The card's own U_Inicdate, or, when that is null, the start date on the CTR1 line of
    /// ContractID. EndDate falls back the same way from U_FinDate.
    /// </summary>
    public DateTime? StartDate { get { return GetProperty<DateTime?>(nameof(StartDate)); } set { SetProperty(value, nameof(StartDate)); } }
    public DateTime? EndDate { get { return GetProperty<DateTime?>(nameof(EndDate)); } set { SetProperty(value, nameof(EndDate)); } }
    /// <summary>
    /// Periodicidad and Calendarizar are read from the CTR1 line of ContractID, and Calendarizar
    /// maps N and Y to false and true.
    /// </summary>
    public int? Periodicidad { get { return GetProperty<int?>(nameof(Periodicidad)); } set { SetProperty(value, nameof(Periodicidad)); } }
    public bool? Calendarizar { get { return GetProperty<bool?>(nameof(Calendarizar)); } set { SetProperty(value, nameof(Calendarizar)); } }
    public bool CanRequestService { get { return DataProvider.UserData.IsCustomer && Status == BoSerialNumberStatus.sns_Active; } }
    /// <summary>
    /// Casts the lazily created command to Command so that ChangeCanExecute can re-query
    /// CanRequestService.
    /// </summary>
    protected virtual void UpdateRequestService() { ((Command)RequestServiceCommand).ChangeCanExecute(); }
    /// <summary>
    /// 0 for Equipo and 1 for Componente. For item ST the value comes from the card's U_TipoTJ;
    /// otherwise an item U_Grupo of EQ gives Equipo and anything else gives Componente.
    /// </summary>
    public TipoTarjetaEnum? TipoTarjeta { get { return GetProperty<TipoTarjetaEnum?>(nameof(TipoTarjeta)); } set { SetProperty(value, nameof(TipoTarjeta)); } }
    public string Street { get { return GetProperty<string>(nameof(Street)); } set { SetProperty(value, nameof(Street)); } }
    public string Block { get { return GetProperty<string>(nameof(Block)); } set { SetProperty(value, nameof(Block)); } }
    public string City { get { return GetProperty<string>(nameof(City)); } set { SetProperty(value, nameof(City)); } }
    public string State { get { return GetProperty<string>(nameof(State)); } set { SetProperty(value, nameof(State)); } }
    public string County { get { return GetProperty<string>(nameof(County)); } set { SetProperty(value, nameof(County)); } }
    public string Country { get { return GetProperty<string>(nameof(Country)); } set { SetProperty(value, nameof(Country)); } }
    public string InstLction { get { return GetProperty<string>(nameof(InstLction)); } set { SetProperty(value, nameof(InstLction)); } }
    public int AtcEntry { get { return GetProperty<int>(nameof(AtcEntry)); } set { SetProperty(value, nameof(AtcEntry)); } }
    [NonQueryParameter] public IEnumerable<AttachmentSummary> Attachments => DataProvider.GetAttachments(AtcEntry);
    /// <summary>
    /// For ItemName X, ManufSN 12 and InternalSN A7 this gives "X. Serie: 12. Activo: A7". An empty
    /// or null InternalSN drops the Activo part.
    /// </summary>
    public override string ToString() { return ItemName + ". Serie: " + ManufSN + (string.IsNullOrEmpty(InternalSN) ? "" : ". Activo: " + InternalSN); }

    /// <summary>
    /// Created once on first access, and its can-execute check reads CanRequestService each time it
    /// is asked.
    /// </summary>
    public ICommand RequestServiceCommand { get { return requestServiceCommand ?? (requestServiceCommand = new Command(() => OnRequestService(this, new EventArgs()), () => CanRequestService)); } }
    public event EventHandler RequestService;
    protected virtual void OnRequestService(object sender, EventArgs e) { RequestService?.Invoke(sender, e); }

    /// <summary>
    /// Reloads the row by ID, then signals the update and re-evaluates the request command, since
    /// the loaded Status may differ.
    /// </summary>
    public override Card Refresh()
    {
      Load(Bravovo, ID);
      TriggerUpdate();
      UpdateRequestService();
      return this;
    }

    /// <summary>
    /// Built in nested layers. The innermost reads OINS and derives ContractID, ContractStatus, the
    /// type text and Departamento, which falls back from the card to its item to 0. The next layer
    /// fills missing dates from the contract line and turns the type text into TipoTarjeta. The
    /// outer layer maps the Status letters, computes WarrantyStatus and reads Periodicidad and
    /// Calendarizar. A CTR1 line counts as active only when its OCTR contract has status A and
    /// neither its TermDate nor its EndDate has passed.
    /// </summary>
    protected internal static readonly string BaseQuery = @"SELECT T0.* FROM (SELECT ID, CASE [Status] WHEN 'A' THEN 0 WHEN 'R' THEN 1 WHEN 'T' THEN 2 WHEN 'L' THEN 3 WHEN 'I' THEN 4 END AS [Status], CardCode, CardName, CntctCode, ItemCode, ItemName, ManufSN, InternalSN, Departamento, ContractID, ContractStatus, (SELECT CASE WHEN ContractStatus = 2/*Por Cobrar*/ THEN (CASE WHEN StartDate IS NOT NULL AND EndDate IS NOT NULL AND StartDate < EndDate AND EndDate > GETDATE() THEN 1/*Garantía*/ ELSE 2/*Por Cobrar*/ END) ELSE ContractStatus END) AS WarrantyStatus, StartDate, EndDate, (SELECT U_Periodicidad FROM CTR1 AS X0 WHERE X0.InsID = Y0.ID AND X0.ContractID = Y0.ContractID) AS Periodicidad, (SELECT CAST(CASE U_Calendarizar WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) FROM CTR1 AS X0 WHERE X0.InsID = Y0.ID AND X0.ContractID = Y0.ContractID) AS Calendarizar, Y0.TipoTarjeta, Street, [Block], City, [State], County, Country, InstLction, AtcEntry FROM (SELECT ID, [status] AS [Status], CardCode, CardName, CntctCode, contractID AS ContractID, ContractStatus, ISNULL(StartDate, (SELECT StartDate FROM CTR1 AS X0 WHERE X0.InsID = Z0.ID AND X0.ContractID = Z0.contractID)) AS StartDate, ISNULL(EndDate, (SELECT EndDate FROM CTR1 AS X0 WHERE X0.InsID = Z0.ID AND X0.ContractID = Z0.contractID)) AS EndDate, itemCode AS ItemCode, CASE Z0.U_TipoTj WHEN 'Equipo' THEN 0 WHEN 'Componente' THEN 1 END AS TipoTarjeta, itemName AS ItemName, manufSN AS ManufSN, internalSN AS InternalSN, Departamento, street AS Street, [block] AS [Block], city AS City, [state] AS [State], county AS County, country AS Country, instLction AS InstLction, AtcEntry FROM (SELECT W0.insID AS ID, W0.[status], W0.customer AS CardCode, W0.custmrName AS CardName, W0.contactCod AS CntctCode, (SELECT TOP 1 X0.ContractID FROM CTR1 AS X0 INNER JOIN OCTR AS X1 ON X1.ContractID = X0.ContractID WHERE (NOT (X0.TermDate IS NOT NULL AND X0.TermDate < GETDATE()) AND NOT (X0.EndDate < GETDATE())) AND X1.[Status] = 'A' AND X0.InsID = W0.insID) AS contractID, (SELECT CASE WHEN (SELECT COUNT(X0.ContractID) FROM CTR1 AS X0 INNER JOIN OCTR AS X1 ON X1.ContractID = X0.ContractID WHERE (NOT (X0.TermDate IS NOT NULL AND X0.TermDate < GETDATE()) AND NOT (X0.EndDate < GETDATE())) AND X1.[Status] = 'A' AND X1.SrvcType = 'R' AND X0.InsID = Y0.insID) > 0 THEN 0/*Contrato regular*/ ELSE CASE WHEN (SELECT COUNT(X0.ContractID) FROM CTR1 AS X0 INNER JOIN OCTR AS X1 ON X1.ContractID = X0.ContractID WHERE (NOT (X0.TermDate IS NOT NULL AND X0.TermDate< GETDATE()) AND NOT (X0.EndDate < GETDATE())) AND X1.[Status] = 'A' AND X1.SrvcType = 'W' AND X0.InsID = Y0.insID) > 0 THEN 1/*Contrato de garantía*/ ELSE 2/*Por cobrar*/ END END FROM OINS AS Y0 WHERE Y0.insID = W0.insID) AS ContractStatus, U_Inicdate AS StartDate, U_FinDate AS EndDate, CASE WHEN W0.itemCode = 'ST' THEN W0.U_TipoTJ ELSE (CASE WHEN (SELECT U_Grupo FROM OITM AS X0 WHERE X0.ItemCode = W0.itemCode) = 'EQ' THEN 'Equipo' ELSE 'Componente' END) END AS U_TipoTj, W0.itemCode, W0.itemName, W0.manufSN, W0.internalSN, ISNULL(CAST(ISNULL(W0.U_Departamento, (SELECT X0.U_Departamento FROM OITM AS X0 WHERE X0.ItemCode = W0.itemCode)) AS int), 0) AS Departamento, W0.street, W0.[block], W0.city, W0.[state], W0.county, W0.country, W0.instLction, ISNULL(W0.AtcEntry, 0) AS AtcEntry FROM OINS AS W0) AS Z0) AS Y0) AS T0";
  }
}
