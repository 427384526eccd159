namespace GALMEZA.Survival.Shop
{
    /// <summary>
    /// Пара значений, которые будут созданы при покупке магазинного объекта
    /// </summary>
    public class ShopBalance
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public int ShopId { get; set; }

        /// <summary>
        /// Название предмета-объекта
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Количество объекта
        /// </summary>
        public int ItemCount { get; set; }

        /// <summary>
        /// Шанс получения объекта
        /// </summary>
        public float Chance { get; set; }

        /// <summary>
        /// Ключ - действие для покупки
        /// </summary>
        public string ShopKey { get; set; }
    }
}
