/*
 * Bindable record of one spare-part line holding bin, item, lot, serial, a decimal quantity and an
 * unsigned selected quantity, with change notification on each property.
 */
using DataAccess;
using VmTools;

namespace Sheriff.ViewModels
{
    public class SparePart : BaseViewModel
    {
        protected string binCode;
        protected string itemCode;
        protected string itemName;
        protected string lotNumber;
        protected string serialNumber;
        protected decimal quantity;
        protected uint selectedQuantity;

        public SparePart()
        {
            PageTitle = "Repuestos";
        }

        public string BinCode { get => binCode; set => SetProperty(ref binCode, value); }
        public string ItemCode { get => itemCode; set => SetProperty(ref itemCode, value); }
        public string ItemName { get => itemName; set => SetProperty(ref itemName, value); }
        public string LotNumber { get => lotNumber; set => SetProperty(ref lotNumber, value); }
        public string SerialNumber { get => serialNumber; set => SetProperty(ref serialNumber, value); }
        public decimal Quantity { get => quantity; set => SetProperty(ref quantity, value); }
        public uint SelectedQuantity { get => selectedQuantity; set => SetProperty(ref selectedQuantity, value); }

        /// <summary>
        /// Builds a display label from the name and appends the lot and serial only when they are
        /// non-empty. Example: name Filter, lot A1 and no serial give "Filter. Lote: A1".
        /// </summary>
        public override string ToString() => ItemName + (!string.IsNullOrEmpty(LotNumber) ? ". Lote: " + LotNumber : "") + (!string.IsNullOrEmpty(SerialNumber) ? ". Serie: " + SerialNumber : "");
    }
}
