/*
 * Caches images per band and locator, with a LastUpdate time stored beside each, and looks them up
 * by those two keys.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GalvoTra.BE
{
	[System.Serializable]
	[DataContract(Namespace = "http//Log4OM/BE")]
	public class ImageCache
	{
		DateTime lastUpdate;
		string locator=string.Empty;
		System.Drawing.Image clusterImage;
		string band = string.Empty;

		#region Base Members
		[DataMember()]
		public string Locator
		{
			get{return locator;}
			set{locator=value;}
		}
		
		[DataMember()]
		public string Band
		{
			get{return band;}
			set{band=value;}
		}

		[DataMember()]
		public System.Drawing.Image ClusterImage
		{
			get{return clusterImage;}
			set{clusterImage=value;}
		}

		[DataMember()]
		public DateTime LastUpdate
		{
			get{return lastUpdate;}
			set{lastUpdate=value;}
		}
		#endregion
	}
	[System.Serializable]
	[CollectionDataContract(Namespace = "http//Log4OM/BE")]
	public class ImageCaches : List<ImageCache>
	{
		#region Public Methods

		/// <summary>
		/// Returns the first entry whose Band and Locator both equal the arguments by ordinal,
		/// case-sensitive comparison, or null when none match. LastUpdate is not checked, so the
		/// caller decides whether a hit is stale.
		/// </summary>
		public ImageCache GetImageFromCache(string band, string locator)
		{
			try
			{
				foreach (ImageCache imageCache in this)
				{
					if (band == imageCache.Band && locator == imageCache.Locator)
					{
						return imageCache;
					}
				}
				return null;
			}
			catch
			{
				return null;
			}
		}
		#endregion
	}


}
