using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BxLib.BxAds.CrossPromotion
{
	public class CrossPromotionManager : MonoBehaviour
	{

		#region Static fields

		private static CrossPromotionManager s_instance;

		#endregion

		#region Member fields

		private List<CrossPromotionAd> _ads = new List<CrossPromotionAd>();
		private List<CrossPromotionAd> _downloadsEnded = new List<CrossPromotionAd>();
		private int _nextAd;
		private GetNextAdDelegate _waitingCallback;
		private bool _isInBubbleMode;

		#endregion

		#region Delegates
		public delegate void GetNextAdDelegate(CrossPromotionAd ad);
		#endregion

		#region Getters & Setters
		public bool IsInitialized
		{
			get { return _ads.Count > 0; }
		}

		public int AdsDownloaded
		{
			get
			{
				int count = 0;
				foreach (CrossPromotionAd ad in _ads)
				{
					if (ad.IsAvailable())
						count++;
				}
				return count;
			}
		}

		public bool isInBubbleMode
		{
			get { return _isInBubbleMode; }
			set { _isInBubbleMode = value; }
		}
		#endregion

		#region Methods

		// singleton section
		public static CrossPromotionManager GetInstance()
		{
			return s_instance;
		}

		private void Awake()
		{
			if (s_instance == null)
			{
				s_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Takes the plugin's line, ads separated by ';', each one "targetUrl|imageUrl", and starts downloading their images.
		/// </summary>
		public void SetAds(string line)
		{
			_ads.Clear();
			_downloadsEnded.Clear();
			_nextAd = 0;

			foreach (string entry in line.Split(';'))
			{
				string[] parts = entry.Split('|');
				if (parts.Length < 2)
					continue;

				CrossPromotionAd ad = new CrossPromotionAd(parts[0].Trim(), parts[1].Trim());
				_ads.Add(ad);
				StartCoroutine(ad.DownloadImage(delegate { OnDownloadEnded(ad); }));
			}
		}

		private void OnDownloadEnded(CrossPromotionAd ad)
		{
			_downloadsEnded.Add(ad);
			HandOutNextAd();
		}

		/// <summary>
		/// Hands the next ad whose image is ready to the callback, at once or when its download ends; failed ones are skipped.
		/// </summary>
		public void GetNextAd(GetNextAdDelegate callback)
		{
			_waitingCallback = callback;
			HandOutNextAd();
		}

		private void HandOutNextAd()
		{
			while (_waitingCallback != null && _nextAd < _ads.Count)
			{
				CrossPromotionAd ad = _ads[_nextAd];
				if (!_downloadsEnded.Contains(ad))
					return;

				_nextAd++;
				if (ad.IsAvailable())
				{
					GetNextAdDelegate callback = _waitingCallback;
					_waitingCallback = null;
					callback(ad);
					return;
				}
			}

			// Past the last ad nothing is handed out until the sequence restarts
			_waitingCallback = null;
		}

		public void RestartAdSequence()
		{
			_nextAd = 0;
		}

		/// <summary>
		/// Dismisses the floating bubbles, as a touch on the background does; that ends bubble mode.
		/// </summary>
		public void ExitBubbleMode()
		{
			CrossPromotionController controller = FindObjectOfType<CrossPromotionController>();
			if (controller)
			{
				controller.OnBackgroundTouch();
				controller.OnBackgroundRelease();
			}
		}
		#endregion

	}
}
