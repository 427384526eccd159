using System.Linq;
using GALMEZA.Services.DailyBonus.UI;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Shop;
using UnityEngine;
using UnityEngine.U2D;

namespace Host
{
    /// <summary>
    /// DailyBonus, loaded over MenuScene when a bonus is due: a card for each day of the week, Take and Close, and the
    /// sprites of the week's rewards (the menu has no item atlas of its own).
    /// </summary>
    public static class DailyBonus
    {
        public static void Build()
        {
            var rewards = DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId > 9000 && x.ShopId < 9008).ToList();
            var atlas = new SpriteAtlas();
            Make.Set(atlas, "_packed", rewards.Select(x => x.ItemName).Distinct().Select(name => new Sprite { name = name }).ToArray());
            Make.Set(Make.Component<SpriteManager>("SpriteManager"), "_atlas", atlas);

            var screen = Make.Canvas("DailyBonus").gameObject.AddComponent<DailyBonusUIController>();
            var views = new DailyBonusContentView[7];
            for (int i = 0; i < views.Length; i++)
            {
                var view = views[i] = Make.Ui("Day" + (i + 1), screen.transform).AddComponent<DailyBonusContentView>();
                Make.Set(view, "_titleLabel", Make.Text("Title", view.transform));
                Make.Set(view, "_costLabel", Make.Text("Count", view.transform));
                Make.Set(view, "_slotIcon", Make.Image("Icon", view.transform));
                var received = Make.Ui("Received", view.transform);
                Make.Set(view, "_recievedBG", received);
                Make.Set(view, "_recievedConfirmImage", Make.Text("Mark", received.transform, "Received").gameObject);
            }
            Make.Set(screen, "_views", views);
            Make.Set(screen, "_buttonTake", Make.Button("Take", screen.transform, screen.Btn_recieve).gameObject);
            Make.Set(screen, "_buttonClose", Make.Button("Close", screen.transform, screen.Btn_close).gameObject);
        }
    }
}
