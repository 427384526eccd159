/*
 * SQLite row counting purchases of one shop item, keyed by ShopId; TransactionTime is kept as a
 * string column and parsed lazily.
 */
using SQLite4Unity3d;
using System;


namespace GALMEZA.Survival.Shop
{
    public class ShopHistoryData
    {
        private DateTime m_transactionTime;

        [PrimaryKey]
        public int ShopId { get; set; }

        public int TransactionsCount { get; set; }

        public DateTime TransactionTime
        {
            get
            {
                // Parses only while the cached value is still default, so the string is parsed
                // once per instance; ToString and Parse both use the current culture.
                if (m_transactionTime == default(DateTime) && !string.IsNullOrEmpty(this.TransactionTimeString))
                {
                    m_transactionTime = DateTime.Parse(this.TransactionTimeString);
                }

                return m_transactionTime;
            }

            set
            {
                this.TransactionTimeString = value.ToString();
            }
        }

        public string TransactionTimeString { get; private set; }

    }
}
