/*
 * Pages card summaries from a Cards model, passing CardName and the default paging to the base
 * controller.
 */
using ObjSrc = DataAccess;
using Ns = Sheriff;
using Sheriff.Services;
using VmTools;

namespace Sheriff.ViewModels
{
  public class Cards : ObjectSourceController<Ns.Models.CardSummary>
  {
    protected Ns.Models.Cards cards;
    public Cards() : base(new Ns.Models.Cards(DataProvider.Bravovo), "CardName", DataProvider.DefaultPaging) { PageTitle = "Equipos"; }

    /// <summary>
    /// Built once on first use, with no Filter set.
    /// </summary>
    public Ns.Models.Cards AllCards { get { return cards ?? (cards = new Ns.Models.Cards(DataProvider.Bravovo)); } }
  }
}
