/*
 * Shows the respawn countdown and the crystal price to skip it, and lets the player pay to
 * respawn. Each frame Update computes the time left until GameOverManager's DieTime. UpdateTimer
 * writes that as timer text, which is empty once it reaches zero, along with the price. RespawnNow
 * charges the SOFT currency and respawns the player only if the wallet holds enough.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.GameOver
{
	public class GameOverUIConroller : UIController
	{
		public Text _TimerText;
		public Text _crystalText;

		public GameObject _crystalImage;

		public const string timerFormat = "Respanw in: {0}";

		private TimeSpan TimeLasts => SingletonMonoBehaviour<GameOverManager>.Instance.DieTime - TimeManager.CurrentDateTime;

		public void Update()
		{
			UpdateTimer(TimeLasts);
		}

		public void UpdateTimer(TimeSpan span)
		{
			float timeLeft = Mathf.Max(0, (float)span.TotalSeconds);
			if (timeLeft == 0)
			{
				_TimerText.text = string.Empty;
			}
			else
			{
				// Splitting at the first dot drops the fractional seconds, e.g. 00:01:40.5000000
				// shows as 00:01:40.
				_TimerText.text = string.Format(timerFormat, span.ToString().Split('.')[0]);
			}

			_crystalText.text = ((int)(timeLeft / 2.5f)).ToString();
		}

		public void RespawnNow()
		{
			// The price, as shown, is seconds left divided by 2.5, for example 100 s costs 40 crystals;
			// once time runs out it costs 0.
			int ccrystalsForRespawn = (int)(Mathf.Max(0, (float)TimeLasts.TotalSeconds) / 2.5f);
			if (Wallet.GetCurrency("SOFT") >= ccrystalsForRespawn)
			{
				Wallet.Spend("SOFT", ccrystalsForRespawn);
				SingletonMonoBehaviour<GameOverManager>.Instance.Respawn();
			}


		}
	}
}
