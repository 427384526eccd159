/*
 * Lets a scene object show the ad type set in the inspector. Call takes the first entry of
 * _avalible and then requests that ad. For a rewarded video it first registers a callback. That
 * callback looks up the "FreeCrystals" shop entry in the balance database and adds its item count
 * as SOFT currency. AdTypes ORs all entries into one integer.
 */
using System.Linq;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Shop;
using UnityEngine;

namespace GALMEZA.Plugins.Advertise.Common
{
    public class AdvertiseCaller : MonoBehaviour
    {
        [SerializeField] private AdvertiseTypes[] _avalible = default(AdvertiseTypes[]);
        [SerializeField] private RewardTypes _reward = default(RewardTypes);

        private int _adTypes = 0;

        public int AdTypes
        {
            get
            {
                // Rebuilt from zero on each read so earlier results don't carry over; an empty
                // array gives 0.
                _adTypes = 0;
                for (int a = 0; a < _avalible.Length; a++)
                {
                    _adTypes |= (int) _avalible[a];
                }

                return _adTypes;
            }
        }


        public void Call()
        {
            // An empty array gives the enum's default value, which is passed to the manager
            // unchanged.
            var type = _avalible.FirstOrDefault();

            #region Процессинг ревардов

            if (type == AdvertiseTypes.REWARDED_VIDEO)
            {
                AdvertisementManager.Instance.SetRewardCallback(() =>
                {
                    var packProduct =
                        DataBaseManager.BalanceDataBase
                            .Table<ShopPivot>()
                            .FirstOrDefault(x => x.ShopName == "FreeCrystals");

                    // A missing pivot row, like a missing balance row below, only logs and returns
                    // without granting currency.
                    if (packProduct == null)
                    {
                        Debug.Log($"[{nameof(AdvertiseCaller)}] ->  Damaged {nameof(ShopPivot)}. Not found: FreeCrystals");
                        return;
                    }

                    var product =
                        DataBaseManager.BalanceDataBase
                            .Table<ShopBalance>()
                            .FirstOrDefault(x => x.ShopId == packProduct.ShopId);

                    if (product == null)
                    {
                        Debug.Log($"[{nameof(AdvertiseCaller)}] -> Damaged {nameof(ShopBalance)}. Not found. {packProduct.ShopId}");
                        return;
                    }

                    Wallet.AddCurrency("SOFT", product.ItemCount);
                });
            }

            #endregion
            
            
            AdvertisementManager.Instance.RequestAdvertise(type);
        }
    }
}
