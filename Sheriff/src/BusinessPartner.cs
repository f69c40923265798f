/*
 * Reads business partner rows from OCRD through BaseQuery and exposes five of their columns as
 * properties kept in the base class's named property store. The parameterless and dictionary
 * constructors load nothing by key, while the string constructor hands a card code to the base
 * loader. Equality and hashing both work on the lower-cased card code, so instances behave
 * consistently as keys in hash-based collections.
 */
using DamienG.Security.Cryptography;
using DataAccess;
using System;
using System.Collections.Generic;
using System.Text;

namespace Sheriff.ViewModels {
    public class BusinessPartner : ReadOnlyDboSheriffVM<BusinessPartner, string> {
        public BusinessPartner() : base(BaseQuery) {
            base.PageTitle = "Socio de negocios";
        }
        /// <summary>
        /// Runs the parameterless constructor first so the query and title are set, then replaces
        /// the stored values with the given row.
        /// </summary>
        public BusinessPartner(Dictionary<string, object> data) : this() {
            this.data = data;
        }
        public BusinessPartner(string cardCode) : base(BaseQuery, cardCode) {
            base.PageTitle = "Socio de negocios";
        }
        #region Properties
        [QueryParameter(true)]
        public string CardCode { get { return GetProperty<string>("CardCode"); } set { SetProperty<string>(value, "CardCode"); } }
        public string CardName { get { return GetProperty<string>("CardName"); } set { SetProperty<string>(value, "CardName"); } }
        public string LicTradNum { get { return GetProperty<string>("LicTradNum"); } set { SetProperty<string>(value, "LicTradNum"); } }
        public string Phone1 { get { return GetProperty<string>("Phone1"); } set { SetProperty<string>(value, "Phone1"); } }
        public string Address { get { return GetProperty<string>("Address"); } set { SetProperty<string>(value, "Address"); } }
        #endregion

        public override string ToString() {
            // Empty optional parts are dropped; e.g. code C001, name Acme, no LicTradNum, Phone1
            // 555 and empty Address give "C001. Acme. Tel: 555.".
            return CardCode + ". " + CardName + ". " + (!string.IsNullOrEmpty(LicTradNum) ? "Ced: " + LicTradNum + "." : "") + (!string.IsNullOrEmpty(Phone1) ? "Tel: " + Phone1 + "." : "") + (!string.IsNullOrEmpty(Address) ? "Domicilio: " + Address + "." : "");
        }
        public override bool Equals(object obj) {
            var item = obj as BusinessPartner;
            // Both codes are lower-cased with the invariant culture, so C001 equals c001; CardCode
            // must be set on both sides.
            return item != null && item.CardCode.ToLowerInvariant() == CardCode.ToLowerInvariant();
        }
        public override int GetHashCode() {
            // Hashes the same lower-cased code that Equals compares, so partners that compare
            // equal get the same hash code.
            return (int)Crc32.Compute(Encoding.Default.GetBytes(CardCode.ToLowerInvariant()));
        }

        protected internal static readonly string BaseQuery = "SELECT T0.CardCode, T0.CardName, T0.LicTradNum, T0.Phone1, T0.Address FROM OCRD AS T0";
    }
}
