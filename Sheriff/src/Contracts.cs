/*
 * A paged list page of contract summaries, backed by Sheriff.Models.Contracts, given "CardName"
 * and DataProvider's default paging.
 */
using Sheriff.Models;
using Sheriff.Services;
using VmTools;

namespace Sheriff.ViewModels
{
	public class Contracts : ObjectSourceController<ContractSummary>
	{
		public Contracts()
			:base(new Sheriff.Models.Contracts(DataProvider.Bravovo), "CardName", DataProvider.DefaultPaging)
		{
			this.PageTitle = "Contratos de servicio";
		}
	}
}
