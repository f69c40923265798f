/*
 * Builds the start page for the signed-in user, whose IsCustomer flag picks the menu options, the
 * activity groups and the titles. The constructor runs Load on a worker thread to fill Options.
 * LoadStatus, called directly or through RefreshCommand, sets the greeting and the online flag and
 * then rebuilds Data, whose setter expands one group through DataChanged. Commands are created on
 * first read and cached in their fields, and most of them only raise events so the page decides
 * what to open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Sheriff.Models;
using Sheriff.Services;
using VmTools;

namespace Sheriff.ViewModels
{
  public class Start : SheriffVM
  {
    protected string welcome;
    protected ICommand requestServiceCommand;
    protected ICommand queryCardsCommand;
    protected ICommand queryContractsCommand;
    protected ICommand queryActivitiesCommand;
    protected ICommand queryCallsCommand;
    protected ICommand refreshCommand;
    protected IList<MenuOption> options = new List<MenuOption>();
    protected bool iAmOnline = false;
    /// <summary>
    /// Groups shown in the expandable list; OnRefresh clears this field before LoadStatus assigns a
    /// new collection.
    /// </summary>
    protected ObservableCollection<Grouping<string, object>> data = new ObservableCollection<Grouping<string, object>>();
    protected ICommand headerTappedCommand;

    public Start()
    {
      // Load runs on a thread-pool thread, so Options may be assigned after the constructor has
      // returned.
      Task.Run(Load);
    }

    public void Load()
    {
      PageTitle = "Inicio";

      // Customers get five options led by the support entry; everyone else gets four, led by
      // activities and with no request-service entry. Building each option reads its Command
      // property, which creates that cached command.
      if (DataProvider.UserData.IsCustomer)

        Options = new List<MenuOption>(5)
        {
          new MenuOption() { Title = RequestServiceTitle, Command = RequestServiceCommand, Icon = "\uDB83\uDD70" },
          new MenuOption() { Title = QueryCallsTitle, Command = QueryCallsCommand, Icon = "\uDB84\uDF23" },
          new MenuOption() { Title = QueryActivitiesTitle, Command = QueryActivitiesCommand, Icon = "\uDB80\uDCF0" },
          new MenuOption() { Title = QueryCardsTitle, Command = QueryCardsCommand, Icon = "\uDB82\uDEAB" },
          new MenuOption() { Title = QueryContractsTitle, Command = QueryContractsCommand, Icon = "\uDB83\uDDC9" }
        };

      else

        Options = new List<MenuOption>(4)
        {
          new MenuOption() { Title = QueryActivitiesTitle, Command = QueryActivitiesCommand, Icon = "\uDB80\uDCF0" },
          new MenuOption() { Title = QueryCallsTitle, Command = QueryCallsCommand, Icon = "\uDB84\uDF23" },
          new MenuOption() { Title = QueryCardsTitle, Command = QueryCardsCommand, Icon = "\uDB82\uDEAB" },
          new MenuOption() { Title = QueryContractsTitle, Command = QueryContractsCommand, Icon = "\uDB83\uDDC9" }
        };
    }

    /// <summary>
    /// Customers get two groups, upcoming activities plus activities picked by a subquery filter;
    /// others get only their activities group. Activities is read here, so every call runs a fresh
    /// search.
    /// </summary>
    protected virtual void SetData()
      => Data = DataProvider.UserData.IsCustomer ?
        new ObservableCollection<Grouping<string, object>>
        {
          new Grouping<string, object>(ActivitiesTitle, new ObservableCollection<object>(Activities.Result.Cast<object>())),
          new Grouping<string, object>("Órdenes de servicio por firmar",
            new ObservableCollection<object>(new Sheriff.Models.Activities(Bravovo)
            {
              Filter = "0 < (SELECT COUNT(*) FROM SheriffApp.dbo.OrdenDeServicio WHERE "
                    + "ClgCode = T0.ID AND (Signature2 IS NULL OR Signature3 IS NULL) AND SignedDocument IS NULL)"
            }))
        } :
        new ObservableCollection<Grouping<string, object>>
        {
          new Grouping<string, object>(ActivitiesTitle, new ObservableCollection<object>(Activities.Result.Cast<object>()))
        };
    
    public IList<MenuOption> Options { get { return options; } set { SetProperty(ref options, value, nameof(Options)); } }

    /// <summary>
    /// Nothing is cached: each read builds a new search and applies its filter.
    /// </summary>
    public IListController Activities => DataProvider.UserData.IsCustomer ? GetCustomerActivities() : GetEmployeeActivities();

    /// <summary>
    /// Searches open activities with Status -2 scheduled from one to thirty days after now. For
    /// example, read at 10:00, it covers 10:00 tomorrow through 10:00 thirty days later, sorted by
    /// scheduled start.
    /// </summary>
    protected virtual IListController GetCustomerActivities()
    {
      var list = new ActivitiesSearch(new Models.Activities(Bravovo)) 
      { 
        ScheduledStartFrom = DateTime.Now.AddDays(1),
        ScheduledStartTo = DateTime.Now.AddDays(30),
        Closed = false,
        Status = -2
      };

      // The sort key is set before ApplyFilter runs, and callers get list.Search rather than the
      // ActivitiesSearch wrapper.
      list.Search.Paging.SortKey = "ScheduledStart";
      list.ApplyFilter();

      return list.Search;
    }

    protected virtual IListController GetEmployeeActivities()
    {
      // Limits results to open activities whose AttendEmpl is the current user's Id, with both
      // schedule bounds set from DateTime.Now.
      var list = new ActivitiesSearch(new Models.Activities(Bravovo))
      {
        AttendEmpl = DataProvider.UserData.Id,
        ScheduledStartFrom = DateTime.Now,
        ScheduledStartTo = DateTime.Now,
        Closed = false
      };

      list.Search.Paging.SortKey = "ScheduledStart";
      list.ApplyFilter();

      return list.Search;
    }

    /// <summary>
    /// IAmOnlineChanged is passed to SetProperty as the callback, so the button text is refreshed
    /// along with the flag.
    /// </summary>
    public bool IAmOnline { get { return iAmOnline; } set { SetProperty(ref iAmOnline, value, nameof(IAmOnline), IAmOnlineChanged); } }
    
    /// <summary>
    /// The steps run in order: greeting, online status query, the MissingSignature notice, then
    /// SetData, which runs new searches and replaces Data.
    /// </summary>
    public void LoadStatus()
    {
      var now = DateTime.Now;

      // Hours 1 to 11 give the morning greeting and 12 to 17 the afternoon one; any other hour
      // falls to the evening greeting, e.g. 00:30 has Hour 0 and gives "Buenas noches".
      if (now.Hour > 0 && now.Hour < 12)
        Welcome = "Buenos días " + DataProvider.UserData.Name;
      else if (now.Hour >= 12 && now.Hour < 18)
        Welcome = "Buenas tardes " + DataProvider.UserData.Name;
      else
        Welcome = "Buenas noches " + DataProvider.UserData.Name;

      IAmOnline = DataProvider.IsOnline(DataProvider.UserData, Bravovo);

      NotifyPropertyChanged(nameof(MissingSignature));

      SetData();
    }
    
    protected virtual void IAmOnlineChanged()
    {
      NotifyPropertyChanged(nameof(OnlineStatusText));
    }

    public string ActivitiesTitle => DataProvider.UserData.IsCustomer ? "Mantenimientos por agendar": "Actividades para hoy";

    /// <summary>
    /// Names the action the button will take: disconnect while online, start otherwise.
    /// </summary>
    public string OnlineStatusText => IAmOnline ? "DESCONECTARSE" : "INICIAR";

    /// <summary>
    /// Empty for non-customers, whose menu has no request-service option.
    /// </summary>
    public string RequestServiceTitle => DataProvider.UserData.IsCustomer? "Soporte" : "";

    public string QueryCardsTitle => DataProvider.UserData.IsCustomer ? "Equipos en garantía" : "Equipos en Garantía";

    public string QueryContractsTitle => DataProvider.UserData.IsCustomer ? "Contratos": "Contratos";

    public string QueryCallsTitle => DataProvider.UserData.IsCustomer ? "Servicios pendientes": "Llamadas de servicio";

    public string QueryActivitiesTitle => DataProvider.UserData.IsCustomer ? "Actividades para hoy" : "Actividades";

    public string Welcome { get => welcome; set => SetProperty(ref welcome, value, nameof(Welcome)); }

    public ObservableCollection<Grouping<string, object>> Data { get { return data; } set { SetProperty(ref data, value, nameof(Data), DataChanged); } }

    /// <summary>
    /// Expands a default group: the only one when there is one, else the first with the most items.
    /// With counts 3, 7 and 7, the second group is expanded.
    /// </summary>
    protected virtual void DataChanged()
    {
      if (data != null)
      {
        if (1 == data.Count)
          data.First().Expanded = true;

        else
        {
          var max = data.Select(item => item.Count).Max();
          data.First(item => max == item.Count).Expanded = true;
        }
      }
    }

    /// <summary>
    /// Cached on first read so every binding gets the same command instance.
    /// </summary>
    public ICommand RequestServiceCommand => requestServiceCommand ?? (requestServiceCommand = new Command(() => OnRequestService(this, EventArgs.Empty)));
    public event EventHandler RequestService;
    protected virtual void OnRequestService(object sender, EventArgs e)
    {
      // Non-customers raise UpdateOnlineStatus instead, so this command doubles as the online
      // toggle for them.
      if (DataProvider.UserData.IsCustomer)
        RequestService?.Invoke(sender, e);
      else
        UpdateOnlineStatus?.Invoke(sender, e);
    }

    /// <summary>
    /// True only for non-customers without a stored signature; it is computed, so LoadStatus raises
    /// its change notice by hand.
    /// </summary>
    public bool MissingSignature => !DataProvider.UserData.IsCustomer && !DataProvider.UserData.HasSignature(Bravovo);

    /// <summary>
    /// Stores whatever online state Bravovo returns for the given position, which also refreshes
    /// OnlineStatusText.
    /// </summary>
    public void ToggleOnlineStatus(double latitude, double longitude, double? altitude)
      => IAmOnline = Bravovo.ToogleOnlineStatus(latitude, longitude, altitude);

    public event EventHandler UpdateOnlineStatus;
    protected virtual void OnUpdateOnlineStatus(object sender, EventArgs e)
    {
      UpdateOnlineStatus?.Invoke(sender, e);
    }

    public ICommand QueryCardsCommand => queryCardsCommand ?? (queryCardsCommand = new Command(() => OnQueryCards(this, EventArgs.Empty)));
    public event EventHandler QueryCards;
    protected virtual void OnQueryCards(object sender, EventArgs e)
    {
      QueryCards?.Invoke(sender, e);
    }

    public ICommand QueryContractsCommand => queryContractsCommand ?? (queryContractsCommand = new Command(() => OnQueryContracts(this, EventArgs.Empty)));
    public event EventHandler QueryContracts;
    protected virtual void OnQueryContracts(object sender, EventArgs e)
    {
      QueryContracts?.Invoke(sender, e);
    }

    public ICommand QueryActivitiesCommand => queryActivitiesCommand ?? (queryActivitiesCommand = new Command(() => OnQueryActivities(this, EventArgs.Empty)));
    public event EventHandler QueryActivities;
    protected virtual void OnQueryActivities(object sender, EventArgs e)
    {
      QueryActivities?.Invoke(sender, e);
    }

    public ICommand QueryCallsCommand => queryCallsCommand ?? (queryCallsCommand = new Command(() => OnQueryCalls(this, EventArgs.Empty)));
    public event EventHandler QueryCalls;
    protected virtual void OnQueryCalls(object sender, EventArgs e)
    {
      QueryCalls?.Invoke(sender, e);
    }

    public ICommand RefreshCommand => refreshCommand ?? (refreshCommand = new Command(OnRefresh));

    /// <summary>
    /// Being async void, it is a direct command handler; the finally block resets IsWorking even if
    /// LoadStatus throws.
    /// </summary>
    protected virtual async void OnRefresh()
    {
      try
      {
        IsWorking = true;
        // Written to the field, not the property, so no notice fires until SetData assigns the new
        // groups.
        data = null;
        await Task.Run(() => { LoadStatus(); });
      }

      finally
      {
        IsWorking = false;
      }
    }

    public ICommand HeaderTappedCommand => headerTappedCommand ?? (headerTappedCommand = new Command<Grouping<string, object>>(HeaderTapped));

    /// <summary>
    /// Flips the tapped group; opening one collapses every other group, while closing one leaves
    /// the rest as they are.
    /// </summary>
    protected virtual void HeaderTapped(Grouping<string, object> itemData)
    {
      itemData.Expanded = !itemData.Expanded;

      if (itemData.Expanded)
        foreach (var item in Data)
          if (item != itemData)
            item.Expanded = false;
    }
  }
}
