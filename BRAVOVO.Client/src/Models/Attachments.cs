/*
 * Holds attachments in an observable collection built from raw rows, from existing attachments, or
 * from a query filtered by AbsEntry. Clone copies each element through Attachment.Clone.
 */
using DataAccess;
using TelviTix;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BRAVOVO.Client.Models
{
    [Serializable()]
    public class Attachments : ObservableCollection<Attachment>, ICloneable<Attachments>
    {
        public Attachments() : base() { }
        public Attachments(IEnumerable<Dictionary<string, dynamic>> attachmentsData) : base(attachmentsData.Select(atchData => new Attachment(atchData))) { }
        public Attachments(IEnumerable<Attachment> attachments) : base(attachments) { }
        public Attachments(List<Attachment> attachments) : base(attachments) { }
        /// <summary>
        /// absEntry is an int, so it is written into the WHERE clause as a plain number.
        /// </summary>
        public Attachments(ISqlDataSource bravovo, int absEntry)
            : this(bravovo.ReadTable($"{Attachment.Query} WHERE AbsEntry = {absEntry}")) { }

        /// <summary>
        /// Elements are cloned one by one, so each copy loses its Line and gets a fresh date.
        /// </summary>
        public Attachments Clone() => new Attachments(this.Select(atch => atch.Clone()));
        object ICloneable.Clone() => Clone();
    }
}
