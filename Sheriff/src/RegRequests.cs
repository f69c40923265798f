/*
 * Pages registration requests from a Bravovo-backed model source, passing the name of the computed
 * Status property and the default paging settings.
 */
using DataAccess;
using VmTools;
using Sheriff.Converters;
using Sheriff.Data;
using Sheriff.Models;
using Sheriff.Services;
using BRAVOVO.Client;

namespace Sheriff.ViewModels { 
	public class RegRequests : ObjectSourceController<RegRequest> {
		public RegRequests() : base(new Models.RegRequests(DataProvider.Bravovo), nameof(RegRequest.Status), DataProvider.DefaultPaging) {
			PageTitle = "Solicitudes de registro";
		}
	}
}
