using System.Runtime.Serialization;

namespace BRAVOVO.Client
{
    /// <summary>
    /// A freight or other additional expense of a document, with its net total and its tax.
    /// </summary>
    [DataContract()]
    public class DocumentAdditionalExpense
    {
        [DataMember()] protected decimal lineTotal;
        [DataMember()] protected decimal taxSum;
        protected Document doc;

        public DocumentAdditionalExpense() { }

        public DocumentAdditionalExpense(Document doc, decimal lineTotal, decimal taxSum)
        {
            this.doc = doc;
            this.lineTotal = lineTotal;
            this.taxSum = taxSum;
        }

        internal Document Doc
        {
            get { return doc; }
            set { doc = value; }
        }

        public decimal LineTotal => lineTotal;
        public decimal TaxSum => taxSum;
    }
}
