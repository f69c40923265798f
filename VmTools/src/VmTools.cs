/*
 * Shared view-model contracts cover pages, editable items keyed by a code, and collapsible groups.
 * Extension helpers go with them. The Execute extensions invoke a command with a null parameter.
 * Convert calls a MAUI value converter, passing null for the target type, parameter and culture.
 */
using DataAccess;
using System;
using System.Windows.Input;

namespace VmTools
{
    public interface IBaseViewModel
    {
        bool IsWorking { get; set; }

        string PageTitle { get; set; }
    }

    public interface IItemBaseViewModel : IBaseViewModel
    {
        ICommand SaveCommand { get; }
        ICommand DeleteCommand { get; }

        void Save();

        bool IsNew { get; }

        bool Dirty { get; set; }

        void Delete();
    }

    public interface IItemBaseViewModel<TCode> : IItemBaseViewModel, IBaseViewModel
    {
        TCode Code { get; }

        TCode Load(TCode code);
    }

    public interface IGrouping
    {
        int Count { get; }

        string TitleWithItemCount { get; }

        /// <summary>
        /// ListController's header tap flips this flag, and a single-group result starts with it
        /// set.
        /// </summary>
        bool Expanded { get; set; }
    }

    public static class Extensions
    {
        internal static void Execute(this Command command) => command.Execute(null);
        public static void Execute(this ICommand command) => command.Execute(null);

        public static object Convert(this IMauiValueConverter converter, object value)
            => converter.Convert(value, null, null, null);
    }
}
