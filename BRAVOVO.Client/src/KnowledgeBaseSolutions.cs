/*
 * Exposes knowledge base solutions as a collection keyed by integer solution code, passing adds,
 * updates, single fetches and deletes straight to the client's Slt methods. The base collection is
 * given a SELECT over OSLT, and a parameters class maps its properties onto that table's column
 * names.
 */
using DataAccess;

namespace BRAVOVO.Client
{
    public class KnowledgeBaseSolutions : BobCollection<KnowledgeBaseSolution, int, KnowledgeBaseSolutionParameters>
    {
        protected internal KnowledgeBaseSolutions(INonTransactableSb1Client bravovo) : base(bravovo, BaseQuery)
        {
        }

        public override int Add(KnowledgeBaseSolution sltData) => bravovo.SltAdd(sltData);

        public override void Update(KnowledgeBaseSolution sltData) => bravovo.SltUpdate(sltData);

        public override KnowledgeBaseSolution this[int solutionCode] => bravovo.SltGet(solutionCode).Resolve();

        public override void Remove(int solutionCode) => bravovo.SltDelete(solutionCode);

        /// <summary>
        /// This must be static because it is passed to the base constructor before the instance
        /// exists.
        /// </summary>
        protected internal static string BaseQuery = @"SELECT AtcEntry, Cause, CreatedBy, DateCreate, Descriptio, ItemCode, DateUpdate, UpdateBy, Owner, Subject, SltCode, StatusNum, Symptom FROM OSLT";
    }


    /// <summary>
    /// Column names must match those selected in BaseQuery, so the Solution property maps to
    /// Subject.
    /// </summary>
    public class KnowledgeBaseSolutionParameters
    {
        /// <summary>
        /// This is the solution ID.
        /// </summary>
        [QueryParameter("SltCode", true)]
        public int? SolutionCode { get; set; }
        [QueryParameter("ItemCode")]
        public string ItemCode { get; set; }
        [QueryParameter("Subject")]
        public string Solution { get; set; }
        [QueryParameter("Symptom")]
        public string Symptom { get; set; }
        [QueryParameter("Cause")]
        public string Cause { get; set; }
        [QueryParameter("Descriptio")]
        public string Description { get; set; }
    }
}
