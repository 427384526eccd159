/*
 * Describes one timed crafting job that is stored as a SQLite row. The columns hold the instance
 * id, start and end times, recipe id, time per craft and multiplier. The properties marked Ignore
 * are worked out from those columns and the current game time: time remaining, progress, state,
 * and the pivot and ingredient records of the recipe.
 */
using SQLite4Unity3d;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.DataBase;
using System;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.Craft.UI;

namespace GALMEZA.Survival.Craft
{
    [Serializable]
    public class CraftingData
    {
        public DateTime _startTime;
        public DateTime _endTime;
        public int _pivotRecepieId;
        public float _singleCraftTime;
        public int _multiplier;
        /// <summary>
        /// A value of -1 marks a job that hasn't been set up; see IsInitialized.
        /// </summary>
        int _instanceId = -1;

        public CraftingData(int instanceId, int recepieId, float singleCraftTime, int multiplier, DateTime currenTime)
        {
            InstanceId = instanceId;
            PivotRecepieId = recepieId;
            SingleCraftTime = singleCraftTime;
            Multiplier = multiplier;
            StartTime = currenTime;
            // Total duration is the time per craft times the multiplier; for example, 5 seconds ×
            // 3 gives an end 15 seconds after the start.
            EndTime = currenTime.AddSeconds(singleCraftTime * multiplier);
        }
        /// <summary>
        /// Parameterless constructor for the SQLite mapper, which fills the properties from a row.
        /// </summary>
        public CraftingData()
        {

        }

        [PrimaryKey]
        public int InstanceId
        {
            get { return _instanceId; }
            set { _instanceId = value; }
        }
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        public int PivotRecepieId
        {
            get { return _pivotRecepieId; }
            set { _pivotRecepieId = value; }
        }

        public float SingleCraftTime
        {
            get { return _singleCraftTime; }
            set { _singleCraftTime = value; }
        }

        public int Multiplier
        {
            get { return _multiplier; }
            set { _multiplier = value; }
        }

        #region ignore

        [Ignore]
        public TimeSpan TotalTime
        {
            get
            {
                return (EndTime - StartTime);
            }
        }
        [Ignore]
        public TimeSpan CurrentTime
        {
            get
            {
                // Time left until EndTime by the game clock. It turns negative once the end is
                // passed.
                return (EndTime - TimeManager.CurrentDateTime);
            }
        }
        [Ignore]
        public float Progress
        {
            get
            {
                // Elapsed time over total time. With a 15 second job and 9 seconds remaining, (15
                // - 9) / 15 = 0.4. After the end it goes above 1.
                return (float)((TotalTime - CurrentTime).TotalSeconds/(TotalTime.TotalSeconds));
            }
        }

        [Ignore]
        public CraftPivot[] CraftingPivots
        {
            get
            {
                // The balance database is queried again on every read.
                return DataBaseManager.BalanceDataBase.GetRecords<CraftPivot, CraftPivot>(piv => piv.RecepieId == PivotRecepieId);
            }

        }

        [Ignore]
        public CraftRecord[] Records
        {
            get
            {
                return DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(rec => rec.RecepieId == PivotRecepieId);
            }

        }

        [Ignore]
        public CraftPanelUIController.CraftStates CraftState
        {
            get
            {
                // Any progress of 1 or more, including past the end time, gives Take.
                if(Progress<1)
                {
                    return CraftPanelUIController.CraftStates.Progress;
                }
                return CraftPanelUIController.CraftStates.Take;
            }

        }


        #endregion

        public bool IsInitialized
        {
            get { return InstanceId != -1; }
        }

        public override string ToString()
        {
            // CraftingPivots is read twice here, which runs two database queries.
            return string.Format("StartTime: {0} ; EndTime: {1}; IsInitialized:{2} ; CraftingPivots.Lenght: {3}", StartTime, EndTime, IsInitialized, (CraftingPivots != null) ? CraftingPivots.Length : 0);
        }

    }
}
