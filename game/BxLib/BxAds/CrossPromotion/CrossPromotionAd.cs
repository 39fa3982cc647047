using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BxLib.BxAds.CrossPromotion
{
	public class CrossPromotionAd 
	{

		#region Member fields

		private Sprite _image;
        private string _url;
		private string _imageUrl;
		private bool _available;

		#endregion

		#region Delegates
		public delegate void ImageDownloadDelegate();
		#endregion

		#region Constructors

		public CrossPromotionAd(string url, string imageUrl)
		{
            _image = null;
			_url = url;
			_imageUrl = imageUrl;
			_available = false;
		}
		#endregion

		#region Getters & Setters
		public Sprite sprite
		{		
			get { return _image; }
			set { _image = value; }
		}

        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
		#endregion

		#region Methods
		public IEnumerator DownloadImage(ImageDownloadDelegate callback)
		{
			Debug.Log ("BxAds image download starting from " + _imageUrl + " ...");
			WWW www = new WWW(_imageUrl);

			yield return www; 

			if(www.error == null)
			{
				Debug.Log("BxAds image download finished");
				try
				{
					Texture2D texture = www.texture;
					_image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one*0.5f, 56);
				    
					Debug.Log("BxAds image creation");

					if(_image != null)
					{
						_available = true;
					}
				}
				catch(System.Exception e)
				{
					Debug.Log("BxAds image download error: " + e.ToString());
				}

				if(_available)
				{
					Debug.Log("BxAds image download correctly done");
				}
			}
			else
			{
				Debug.Log("BxAds image download error");
			}

			//we use the delegate to notify the caller that the download has ended
			if(callback != null)
				callback();
		}

		/// <summary>
		/// Called when asset is pressed. Returns the asset url if the ad is available, otherwise an empty string.
		/// </summary>
		public string OnTouched()
		{
			if(IsAvailable())
			{
				return _url;
			}

			return string.Empty;
		}


		/// <summary>
		/// Determines whether this instance is available.
		/// </summary>
		/// <returns><c>true</c> if this instance is available; otherwise, <c>false</c>.</returns>
		public bool IsAvailable()
		{
			return _available;
		}
		#endregion

	}
}
