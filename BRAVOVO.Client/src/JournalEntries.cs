/*
 * Exposes journal entries as a BobCollection keyed by int and filtered by JournalEntryParameters.
 * The base query reads its columns from OJDT, while add, update and single-entry lookup go
 * straight to the client's Jdt methods. Removal is not supported and always throws.
 */
using System;
using DataAccess;

namespace BRAVOVO.Client
{
    public class JournalEntries : BobCollection<JournalEntry, int, JournalEntryParameters>
    {
		/// <summary>
		/// Passed to the base constructor as the query text; TransId is in the column list and is
		/// the column the JdtNum filter matches on.
		/// </summary>
		protected internal static string BaseQuery = "SELECT AutoVAT, BaseRef, AgrNo, BlockDunn, CertifNum, DeferedTax, DocType, DueDate, ECDPosTyp, ExTransId, Indicator, TransId, Memo, Number, OperatCode, CreatedBy, TransType, PTICode, Printed, KeyVersion, Project, Ref1, Ref2, Ref3, RefDate, Series, SignDigest, SignMsg, StampTax, StornoDate, TaxDate, TransCode, AutoStorno, VatDate FROM OJDT";

		protected internal JournalEntries(INonTransactableSb1Client bravovo) : base(bravovo, BaseQuery)
        {}

        public override int Add(JournalEntry jdtData)
        {
            return bravovo.JdtAdd(jdtData);
        }

        public override void Update(JournalEntry jdtData)
        {
            bravovo.JdtUpdate(jdtData);
        }

        /// <summary>
        /// Resolve is called on what JdtGet returns to produce the JournalEntry the indexer hands
        /// back.
        /// </summary>
        public override JournalEntry this[int jdtNum] => bravovo.JdtGet(jdtNum).Resolve();

        public override void Remove(int id)
        {
            // Journal entries cannot be deleted through this collection, so callers get
            // NotSupportedException.
            throw new System.NotSupportedException();
        }
    }

    public class JournalEntryParameters
	{
		/// <summary>
		/// JdtNum maps to TransId and is the only attribute here whose second argument is true.
		/// </summary>
		[QueryParameterAttribute("TransId", true, null, QueryOperator.EqualTo, false, null, null)]
		public int? JdtNum
		{
			get;
			set;
		}

		/// <summary>
		/// Memo and Number carry no QueryParameterAttribute, unlike the other properties of this
		/// class.
		/// </summary>
		public string Memo
		{
			get;
			set;
		}

		public int? Number
		{
			get;
			set;
		}

		[QueryParameterAttribute("CreatedBy", false, null, QueryOperator.EqualTo, false, null, null)]
		public int? Original
		{
			get;
			set;
		}

		/// <summary>
		/// Uses the shorter attribute constructor with the Like operator, so this is the only
		/// filter here that is not an equality match.
		/// </summary>
		[QueryParameterAttribute("TransType", QueryOperator.Like)]
		public string OriginalJournal
		{
			get;
			set;
		}

		[QueryParameterAttribute("Project", false, null, QueryOperator.EqualTo, false, null, null)]
		public string ProjectCode
		{
			get;
			set;
		}

		[QueryParameterAttribute("Ref1", false, null, QueryOperator.EqualTo, false, null, null)]
		public string Reference
		{
			get;
			set;
		}

		[QueryParameterAttribute("Ref2", false, null, QueryOperator.EqualTo, false, null, null)]
		public string Reference2
		{
			get;
			set;
		}

		[QueryParameterAttribute("Ref3", false, null, QueryOperator.EqualTo, false, null, null)]
		public string Reference3
		{
			get;
			set;
		}

		[QueryParameterAttribute("RefDate", false, null, QueryOperator.EqualTo, false, null, null)]
		public DateTime? ReferenceDate
		{
			get;
			set;
		}

		public JournalEntryParameters()
		{}
    }
}
