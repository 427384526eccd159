using System;

namespace GALMEZA.Survival.Shop
{
    /// <summary>
    /// Объект скидки, первоначально в непонятном состоянии
    /// </summary>
    public class ShopCoupon
    {
        /// <summary>
        /// Скидка
        /// </summary>
        public float Discount { get; set; }
        /// <summary>
        /// Проценты скидки / Также выводить для интерфейса
        /// </summary>
        public string DisplayDiscount { get; set; }

        /// <summary>
        /// DisplayName has no description; ActivatedTime is a plain field, not a property.
        /// </summary>
        public string DisplayName { get; set; }

        public DateTime ActivatedTime;


    }
}
