namespace GALMEZA.Survival.Shop
{
    /// <summary>
    /// Объект, определяющий внешний вид в магазине
    /// (его абстрактное представление)
    /// </summary>
    public class ShopPivot
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public int ShopId { get; set; }

        /// <summary>
        /// Имя магазинного объекта
        /// </summary>
        public string ShopName { get; set; }

        /// <summary>
        /// Цена
        /// </summary>
        public int Cost { get; set; }

        /// <summary>
        /// Цена со скидкой
        /// </summary>
        public int SaleCost { get; set; }

        /// <summary>
        /// Количество покупок в цикле
        /// </summary>
        public int MultipleBuy { get; set; }

        /// <summary>
        /// Описание магазинного объекта. Локализовать.
        /// </summary>
        public string Description { get; set; }

    }
}
