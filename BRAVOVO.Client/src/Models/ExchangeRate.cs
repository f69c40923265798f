/*
 * Holds one currency's rate for one date as plain settable properties.
 */
using System;

namespace BRAVOVO.Client.Models
{
    public class ExchangeRate
    {
        public DateTime RateDate { get; set; }
        public string Currency { get; set; }
        public decimal Rate { get; set; }
    }
}
