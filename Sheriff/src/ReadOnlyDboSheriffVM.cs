using DataAccess;
using VmTools;

namespace Sheriff.ViewModels
{
    /// <summary>
    /// Base for read-only database-backed view models that load through the shared client.
    /// </summary>
    public abstract class ReadOnlyDboSheriffVM<T, TId> : ReadOnlyDbObjectVM<T, TId> where T : class
    {
        Client.ISheriffSb1Client bravovo;

        [NonQueryParameter]
        [SkipUpdate]
        protected Client.ISheriffSb1Client Bravovo { get => bravovo ?? (bravovo = SheriffVM.Sb1Factory()); }

        protected ReadOnlyDboSheriffVM() : base(null) { }
        public ReadOnlyDboSheriffVM(string query) : base(query) { }
        /// <summary>
        /// Loads the record identified by id right away through the shared client.
        /// </summary>
        public ReadOnlyDboSheriffVM(string query, TId id) : base(query) => Load(Bravovo, id);

        /// <summary>
        /// The file of one of the record's attachments, from the back end.
        /// </summary>
        public System.IO.Stream Download(Models.AttachmentSummary atch) => Bravovo.FileDownload(atch.FullPath);

        /// <summary>
        /// Reloads by the current key through the shared client, then notifies bound views.
        /// </summary>
        public override T Refresh()
        {
            Load(Bravovo, (TId)idGet.GetValue(this));
            TriggerUpdate();
            return this as T;
        }
    }

    /// <summary>
    /// A view model that can show its service order as an image or a PDF.
    /// </summary>
    public interface IImageSource
    {
        System.IO.Stream GetImg();
        System.IO.Stream GetPdf();
    }
}
