/*
 * A read-only view model for one service contract, loaded from OCTR through BaseQuery. The query
 * turns the table's letter codes into numbers and Y/N flags into bits, so the typed enum and bool
 * properties can hold them. Calls, Items and Attachments are looked up again on every read, from
 * the loaded ID or AtcEntry. Refresh reloads the row for the current ID and then raises the
 * update.
 */
using DataAccess;
using BRAVOVO.Client.Models;
using Sheriff.Models;
using Sheriff.Services;
using System;
using System.Collections.Generic;

namespace Sheriff.ViewModels
{
    public class Contract : ReadOnlyDboSheriffVM<Contract, int>
    {
        /// <summary>
        /// The inner select renames each column to the matching property name and maps codes to
        /// numbers. For example, Status 'A'→0, 'F'→1, 'D'→2, 'T'→3, and ResponseU 'D'→0, 'H'→1; any
        /// other letter becomes NULL. Y/N flags become bit values, and a missing AtcEntry becomes
        /// 0. The outer "SELECT T0.* FROM (…) AS T0" lets conditions refer to these aliases rather
        /// than to the raw OCTR columns.
        /// </summary>
        protected internal static readonly string BaseQuery = "SELECT T0.* FROM (SELECT Y0.ContractID AS ID, CASE Y0.[Status] WHEN 'A' THEN 0 WHEN 'F' THEN 1 WHEN 'D' THEN 2 WHEN 'T' THEN 3 END AS [Status], Y0.CstmrCode AS CardCode, Y0.CstmrName AS CardName, Y0.CntctCode, Y0.Descriptio AS Description, CASE Y0.CntrcType WHEN 'C' THEN 0 WHEN 'G' THEN 1 WHEN 'S' THEN 2 END AS ContractType, CASE Y0.SrvcType WHEN 'R' THEN 0 WHEN 'W' THEN 1 END AS ServiceType, Y0.ResponseV AS ResponseTime, CASE Y0.ResponseU WHEN 'D' THEN 0 WHEN 'H' THEN 1 END AS ResponseUnit, CAST(Y0.U_TipoTiempoResp AS int) AS TipoTiempoResp, Y0.ResponsVal AS ResolutionTime, CASE Y0.ResponsUnt WHEN 'D' THEN 0 WHEN 'H' THEN 1 END AS ResolutionUnit, CAST(Y0.U_TipoTiempoReso AS int) AS TipoTiempoReso, Y0.StartDate, Y0.EndDate, Y0.TermDate, Y0.Remarks1, Y0.Remarks2, CAST(CASE Y0.InclHldays WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS IncludeHolidays, CAST(CASE Y0.InclWork WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS IncludeLabor, CAST(CASE Y0.InclParts WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS IncludeParts, CAST(CASE Y0.InclTravel WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS IncludeTravel, ISNULL(AtcEntry, 0) AS AtcEntry, U_ID_Contrato AS Numero, U_DocRef AS Licitacion FROM OCTR AS Y0) AS T0";
        public Contract()
            : base(Contract.BaseQuery)
        {
            this.PageTitle = "Contrato de servicio";
        }

        /// <summary>
        /// Chains to the parameterless constructor for the page title, then takes the given
        /// dictionary as its data instead of querying by ID.
        /// </summary>
        public Contract(Dictionary<string, object> data)
            :this()
        {
            this.data = data;
        }
        
        public Contract(int contractID)
            :base(Contract.BaseQuery, contractID)
        {
            this.PageTitle = "Contrato de servicio";
        }

        /// <summary>
        /// Load runs before TriggerUpdate, so anything listening sees the reloaded values. Returns
        /// this so calls can be chained.
        /// </summary>
        public override Contract Refresh()
        {
            this.Load(this.Bravovo, this.ID);
            this.TriggerUpdate();
            return this;
        }
        
        /// <summary>
        /// Returns null while no contract is loaded (ID ≤ 0). Otherwise it builds a new list
        /// filtered by text, e.g. ID 12 gives "ContractID = 12".
        /// </summary>
        public Sheriff.Models.Calls Calls
            => this.ID > 0
                ? new Sheriff.Models.Calls(this.Bravovo) { Filter = string.Format("ContractID = {0}", this.ID) }
                : null;

        /// <summary>
        /// Calls DataProvider on every read, so each access fetches the items again.
        /// </summary>
        public IEnumerable<ContractItem> Items
            => DataProvider.GetContractItems(this.ID);

        [QueryParameter(true)]
        public int ID {
            get => this.GetProperty<int>();
            set => this.SetProperty(value);
        }

        public BoSvcContractStatus Status {
            get => this.GetProperty<BoSvcContractStatus>();
            set => this.SetProperty(value);
        }

        public string CardCode {
            get => this.GetProperty<string>();
            set => this.SetProperty(value);
        }

        public string CardName {
            get => this.GetProperty<string>();
            set => this.SetProperty(value);
        }

        public string Description {
            get => this.GetProperty<string>();
            set => this.SetProperty(value);
        }

        public BoServiceTypes ServiceType {
            get => this.GetProperty<BoServiceTypes>();
            set => this.SetProperty(value);
        }

        public BoContractTypes ContractType {
            get => this.GetProperty<BoContractTypes>();
            set => this.SetProperty(value);
        }

        public short? ResponseTime {
            get => this.GetProperty<short?>();
            set => this.SetProperty(value);
        }

        public BoResponseUnit ResponseUnit {
            get => this.GetProperty<BoResponseUnit>();
            set => this.SetProperty(value);
        }

        /// <summary>
        /// Read from U_TipoTiempoResp cast to int. It stays null when that column is null.
        /// </summary>
        public TipoTiempoREnum? TipoTiempoResp {
            get => this.GetProperty<TipoTiempoREnum?>();
            set => this.SetProperty(value);
        }

        public short? ResolutionTime {
            get => this.GetProperty<short?>();
            set => this.SetProperty(value);
        }

        public BoResolutionUnits ResolutionUnit {
            get => this.GetProperty<BoResolutionUnits>();
            set => this.SetProperty(value);
        }

        public TipoTiempoREnum? TipoTiempoReso {
            get => this.GetProperty<TipoTiempoREnum?>();
            set => this.SetProperty(value);
        }

        public DateTime StartDate {
            get => this.GetProperty<DateTime>();
            set => this.SetProperty(value);
        }

        public DateTime EndDate {
            get => this.GetProperty<DateTime>();
            set => this.SetProperty(value);
        }

        public DateTime? TermDate {
            get => this.GetProperty<DateTime?>();
            set => this.SetProperty(value);
        }

        public string Remarks1 {
            get => this.GetProperty<string>();
            set => this.SetProperty(value);
        }

        public string Remarks2 {
            get => this.GetProperty<string>();
            set => this.SetProperty(value);
        }

        public bool IncludeHolidays {
            get => this.GetProperty<bool>();
            set => this.SetProperty(value);
        }

        public bool IncludeLabor {
            get => this.GetProperty<bool>();
            set => this.SetProperty(value);
        }

        public bool IncludeParts {
            get => this.GetProperty<bool>();
            set => this.SetProperty(value);
        }

        public bool IncludeTravel {
            get => this.GetProperty<bool>();
            set => this.SetProperty(value);
        }

        public int AtcEntry {
            get => this.GetProperty<int>();
            set => this.SetProperty(value);
        }
        /// <summary>
        /// Uses AtcEntry, which the query sets to 0 when the contract has no attachment entry.
        /// </summary>
        [NonQueryParameter]
        public IEnumerable<AttachmentSummary> Attachments => DataProvider.GetAttachments(this.AtcEntry);

        public string Numero
        {
            get => this.GetProperty<string>();
            set => this.SetProperty(value);
        }

        public string Licitacion
        {
            get => this.GetProperty<string>();
            set => this.SetProperty(value);
        }

        /// <summary>
        /// Produces "ID. Inicio: start. Fin: end.", with both dates in short-date format. "
        /// Rescisión: date" is appended only when TermDate has a value.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}. Inicio: {1:d}. Fin: {2:d}.{3}", ID, StartDate, EndDate, TermDate.HasValue ? $" Rescisión: {TermDate:d}" : "");
        }
	}
}
