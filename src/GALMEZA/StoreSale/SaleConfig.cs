/*
 * Holds sale entries read from a config shaped like the sample JSON, and judges from the local
 * clock whether a sale is running and how long it has left. Dates stay as "dd.MM.yyyy" text and
 * are parsed again on every call.
 */
using System;
using UnityEngine;

namespace GALMEZA.StoreSale
{
    //{"ActionSurvival":[{"SKU":"coins6000.80","Active":0,"StartDate":"25.02.2016","EndDate":"09.03.2016"}]}
    public sealed class SaleConfigStorage
    {
        public SaleConfig[] ActionSurvival;
    }

    [Serializable]
    public sealed class SaleConfig
    {
        public string SKU;
        public bool Active;
        // Kept as the config's "dd.MM.yyyy" text, which JsonUtility can fill; a DateTime it can't.
        public string StartDate;
        public string EndDate;

        public SaleConfig(string sku, string active, string startDate, string endDate)
        {
            this.SKU = sku;
            // Only the exact text "1" sets Active; "0", null or any other value gives false.
            this.Active = active == "1";
            this.StartDate = startDate;
            this.EndDate = endDate;
        }

        DateTime GetDate(string date)
        {
            // Missing parts throw IndexOutOfRangeException and non-numeric parts throw
            // FormatException; "09.03.2016" becomes 9 March 2016 at local midnight.
            var parts = date.Split('.');
            int d = int.Parse(parts[0]);
            int m = int.Parse(parts[1]);
            int y = int.Parse(parts[2]);
            return new DateTime(y, m, d);
        }

        public bool IsAvailable()
        {
            // The start day is inclusive and the end day exclusive, so the sale stops at midnight
            // beginning EndDate.
            return DateTime.Compare(DateTime.Now, this.GetDate(StartDate)) >= 0 && DateTime.Compare(DateTime.Now, this.GetDate(EndDate)) < 0;
        }

        public TimeSpan GetTimeToEnd()
        {
            return this.GetDate(EndDate) - DateTime.Now;
        }

        public string GetTimer()
        {
            var time = this.GetTimeToEnd();

            var format = string.Format(@"{0}h:{1}m:{2}s", (int)time.TotalHours, time.Minutes, time.Seconds);
            // With a day or more left, hours drop out of the text: 1 day 2h 5m gives "1d:2h:5m",
            // while 5h 3m 2s gives "5h:3m:2s".
            if (time.TotalDays >= 1)
                format = string.Format(@"{0}d:{1}h:{2}m", (int)time.TotalDays, time.Hours, time.Minutes);


            return format;

        }

    }
}
