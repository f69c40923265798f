/*
 * Lists service call summaries from Sheriff.Models.Calls over DataProvider.Bravovo, passing
 * "CardName" and DataProvider.DefaultPaging to the base controller.
 */
using DataAccess;
using Sheriff.Models;
using Sheriff.Services;

namespace Sheriff.ViewModels {
    public class Calls : VmTools.ObjectSourceController<Sheriff.Models.CallSummary> {
        public Calls() : base(new Sheriff.Models.Calls(DataProvider.Bravovo), "CardName", DataProvider.DefaultPaging) {
            base.PageTitle = "Llamadas de servicio";
        }
    }
}
