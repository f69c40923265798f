/*
 * Represents one attachment row, read through a query over the table named by TableName. Each
 * property reads from or writes to the base class's value dictionary under its own property name.
 * Constructors fill that dictionary either from a data row or from explicit values. ToString and
 * Clone then choose between the source and target folder according to Line.
 */
using DataAccess;
using TelviTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace BRAVOVO.Client.Models
{
    [DataContract]
    public class Attachment : DbObjectBase<Attachment, int>, ICloneable<Attachment>
    {
        public const string TableName = "ATC1";

        protected static string qry;
        /// <summary>
        /// The query is built on first access and kept in qry, so every later instance reuses the
        /// same string.
        /// </summary>
        public static new string Query => qry ?? (qry = FixOutputFields(GetBaseQuery(TableName), "{0}"));

        public Attachment() : base(Query, new Dictionary<string, dynamic>()) { }
        public Attachment(Dictionary<string, dynamic> data) : base(Query, data) { }
        /// <summary>
        /// Splits a full path into file name and folder, so "C:\docs\a.pdf" gives FileName "a.pdf"
        /// and SourcePath "C:\docs", and stamps the current time as AttachmentDate.
        /// </summary>
        public Attachment(string filePath, string targetPath) : base(Query, new Dictionary<string, dynamic>()
        {
            { nameof(FileName), Path.GetFileName(filePath) },
            { nameof(SourcePath), Path.GetDirectoryName(filePath) },
            { nameof(TargetPath), targetPath },
            { nameof(AttachmentDate), DateTime.Now }
        }) { }
        public Attachment(int line, string fileName, string sourcePath, string targetPath, DateTime attachmentDate) : base(Query, new Dictionary<string, dynamic>()
        {
            { nameof(Line), line },
            { nameof(FileName), fileName },
            { nameof(SourcePath), sourcePath },
            { nameof(TargetPath), targetPath },
            { nameof(AttachmentDate), attachmentDate }
        }) { }

        [QueryParameter(true)]
        public int? Line => GetProperty<int?>();
        /// <summary>
        /// The query expression joins the stored name and FileExt with a dot, so FileName already
        /// includes the extension.
        /// </summary>
        [QueryParameter(null, "[FileName] + '.' + FileExt")]
        public string FileName => GetProperty<string>();
        [QueryParameter(null, "trgtPath")]
        public string SourcePath
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        [QueryParameter(null, "trgtPath")]
        public string TargetPath
        {
            get => GetProperty<string>();
            internal set => SetProperty(value);
        }
        [QueryParameter(null, "[Date]")]
        public DateTime? AttachmentDate => GetProperty<DateTime?>();

        public override string ToString() => (Line ?? 0) == 0 ? Path.Combine(SourcePath, FileName) : Path.Combine(TargetPath, FileName);

        /// <summary>
        /// The copy is built only from the source path and the target folder, so it has no Line and
        /// its AttachmentDate is the time of cloning.
        /// </summary>
        public Attachment Clone() => new Attachment(Path.Combine(SourcePath, FileName), TargetPath);
        object ICloneable.Clone() => Clone();
    }
}
