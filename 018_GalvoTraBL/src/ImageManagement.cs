/*
 * Renders the world-map images. It loads a base map, shades it with a sun overlay and marks the
 * station's own position. It also draws cluster spots, locator squares, worked-country statistics
 * and great-circle QSO paths onto copies of a given image. Drawing methods copy their input into a
 * new Bitmap, convert latitude/longitude to pixels with one shared equirectangular mapping, and
 * return that copy even when drawing stops partway. LoadBaseImage fills Storage's TheWorldImage,
 * TheWorldImageWithSun and TheWorldImageWithPos in that order, because each step reads the one
 * before. Overlay images per band and locator are downloaded on a BackgroundWorker into Storage's
 * image cache, and MapUpdatedEvent tells subscribers when a first download for a key completes.
 */
#region

using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

#endregion

namespace GalvoTra.BL
{
	public class ImageManagement
	{
#region Event

		/// <summary>
		/// Parameterless callback raised after a background overlay download for a previously
		/// uncached band and locator has finished.
		/// </summary>
		public delegate void MapUpdatedHandler();

		/// <summary>
		/// Backing delegate for MapUpdatedEvent; the add and remove accessors swap it atomically
		/// and worker_RunWorkerCompleted invokes it.
		/// </summary>
		private MapUpdatedHandler mapUpdatedHandlerLocal;

		/// <summary>
		/// Holds only the most recently started download worker; each new MergeImage fetch
		/// overwrites it.
		/// </summary>
		private BackgroundWorker worker;

		public event MapUpdatedHandler MapUpdatedEvent
		{
			// Lock-free subscribe: combine the current list with the new handler and publish it
			// only if no other thread changed the field meanwhile, otherwise retry with the fresh
			// value.
			add
			{
				MapUpdatedHandler mapUpdatedHandler;
				MapUpdatedHandler mapUpdatedHandler2 = mapUpdatedHandlerLocal;
				do
				{
					mapUpdatedHandler = mapUpdatedHandler2;
					MapUpdatedHandler value2 = (MapUpdatedHandler)Delegate.Combine(mapUpdatedHandler, value);
					mapUpdatedHandler2 = Interlocked.CompareExchange(ref mapUpdatedHandlerLocal, value2, mapUpdatedHandler);
				}
				while (mapUpdatedHandler2 != mapUpdatedHandler);
			}
			// Same compare-and-swap retry loop as add, using Delegate.Remove so concurrent
			// unsubscribes cannot lose each other's changes.
			remove
			{
				MapUpdatedHandler mapUpdatedHandler;
				MapUpdatedHandler mapUpdatedHandler2 = mapUpdatedHandlerLocal;
				do
				{
					mapUpdatedHandler = mapUpdatedHandler2;
					MapUpdatedHandler value2 = (MapUpdatedHandler)Delegate.Remove(mapUpdatedHandler, value);
					mapUpdatedHandler2 = Interlocked.CompareExchange(ref mapUpdatedHandlerLocal, value2, mapUpdatedHandler);
				}
				while (mapUpdatedHandler2 != mapUpdatedHandler);
			}
		}

#endregion

#region Clusters

		/// <summary>
		/// Chooses the half-size in pixels of the square markers from the image width. Up to 599 px
		/// the division gives 0, which is turned into 1. From 600 to 1200 px it gives 1 or 2 (1200
		/// gives 2). Above 1200 it is always 6: with q = pixels/6 and pixels = 6q + r, r &lt; 6 and
		/// q ≥ 200, so pixels/q truncates to 6 (e.g. 1207/201 = 6).
		/// </summary>
		private int CalculateClusterRatio(int pixels)
		{
			try
			{
				int num = 1;
				if (pixels <= 600)
				{
					num = pixels / 600;
				}
				if (pixels > 600 && pixels <= 1200)
				{
					num = pixels / 600;
				}
				if (pixels > 1200)
				{
					num = pixels / (pixels / 6);
				}
				if (num == 0)
				{
					return 1;
				}
				return num;
			}
			catch
			{
				return 1;
			}
		}

#endregion

		/// <summary>
		/// Steps must run in this order because MakeSunImage reads TheWorldImage and
		/// CreateBitmapWithPosition reads TheWorldImageWithSun; any failure is logged and null is
		/// returned instead of a map.
		/// </summary>
		public Image LoadBaseImage()
		{
			try
			{
				Storage.Storage.TheWorldImage = LoadImage();
				MakeSunImage();
				CreateBitmapWithPosition();
				return Storage.Storage.TheWorldImageWithPos;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.LoadBaseImage:", value);
				return null;
			}
		}

		/// <summary>
		/// PreferredImage selects the map file: 0 and any unknown value use BaseMap32.png, 1 uses
		/// BaseMap.png, 2 uses the custom image. A missing file throws, and a file that fails to
		/// decode falls back to BaseMap32.png before giving up.
		/// </summary>
		public Image LoadImage()
		{
			string path = string.Empty;
			switch (Storage.Storage.TheUserConfiguration.PreferredImage)
			{
				case 0:
				path = Constants.Log4OMFolder + "\\BaseMap32.png";
				break;
				case 1:
				path = Constants.Log4OMFolder + "\\BaseMap.png";
				break;
				case 2:
				// The custom path is accepted only if it exists and its upper-cased extension is
				// exactly .PNG, .BMP or .JPG, so a .jpeg file falls back to the default map.
				if (File.Exists(Storage.Storage.TheUserConfiguration.CustomImage) && (Path.GetExtension(Storage.Storage.TheUserConfiguration.CustomImage.ToUpper()) == ".PNG" || Path.GetExtension(Storage.Storage.TheUserConfiguration.CustomImage.ToUpper()) == ".BMP" || Path.GetExtension(Storage.Storage.TheUserConfiguration.CustomImage.ToUpper()) == ".JPG"))
				{
					path = Storage.Storage.TheUserConfiguration.CustomImage;
				}
				else
				{
					path = Constants.Log4OMFolder + "\\BaseMap32.png";
				}
				break;
				default:
				path = Constants.Log4OMFolder + "\\BaseMap32.png";
				break;
			}
			if (!File.Exists(path))
			{
				throw new Exception("No base image for world map setup was found. Check the settings.");
			}
			Image result = null;
			try
			{
				using Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
				result = Image.FromStream(stream);
				stream.Close();
			}
			catch (Exception ex)
			{
				LogWriter.Write("ImageManagement.LoadImage failed to load: " + path, ex);
				// Second attempt with the bundled default map; if that also fails the exception is
				// logged and rethrown to the caller.
				try
				{
					using Stream stream2 = new FileStream(Constants.Log4OMFolder + "\\BaseMap32.png", FileMode.Open, FileAccess.Read);
					result = Image.FromStream(stream2);
				}
				catch (Exception value)
				{
					LogWriter.Write("ImageManagement.LoadImage failed to load default world map image", value);
					throw;
				}
			}
			return result;
		}

		/// <summary>
		/// Overlays the cached remote image for this band and locator onto a copy of the map. Cache
		/// misses and entries older than 15 minutes start a background download and return the
		/// input image untouched with lastUpdate "0". The caller sees the overlay only on a later
		/// call, after the download has stored it.
		/// </summary>
		public Image MergeImage(Image image, string locator, string band, string baseLink, out string lastUpdate)
		{
			try
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// An empty band omits the bands parameter, but an empty string is still passed on
				// as the cache key.
				string text = baseLink + "/?grid=" + locator + "&type=image";
				if (!string.IsNullOrEmpty(band))
				{
					text = text + "&bands=" + band;
				}
				dictionary.Add("link", text);
				dictionary.Add("band", band);
				dictionary.Add("locator", locator);
				Bitmap bitmap = new Bitmap(image);
				ImageCache imageFromCache = Storage.Storage.TheImageCache.GetImageFromCache(band, locator);
				// Until the download stores an entry, every call for the same key lands here and
				// starts another worker.
				if (imageFromCache == null)
				{
					worker = new BackgroundWorker();
					worker.DoWork += thread_DoWork_GetSpot;
					worker.RunWorkerCompleted += worker_RunWorkerCompleted;
					worker.RunWorkerAsync(dictionary);
					lastUpdate = "0";
					return image;
				}
				// Refresh of a stale entry: no RunWorkerCompleted handler is attached here, so
				// subscribers are not notified when this download ends; the old entry stays until
				// the worker overwrites it.
				if (imageFromCache != null && imageFromCache.LastUpdate < DateTime.UtcNow.AddMinutes(-15.0))
				{
					worker = new BackgroundWorker();
					worker.DoWork += thread_DoWork_GetSpot;
					worker.RunWorkerAsync(dictionary);
					lastUpdate = "0";
					return image;
				}
				Image image2;
				// A null ClusterImage means the last download failed; the plain copy is returned
				// with lastUpdate "0".
				if (imageFromCache.ClusterImage != null)
				{
					image2 = imageFromCache.ClusterImage;
					// The overlay is stretched to exactly the map size so that pixel positions
					// line up with the base image.
					image2 = ResizeImageCanvas(image2, bitmap.Size);
					using Graphics graphics = Graphics.FromImage(bitmap);
					graphics.DrawImage(image2, 0, 0);
					lastUpdate = imageFromCache.LastUpdate.ToString();
				}
				else
				{
					lastUpdate = "0";
				}
				return bitmap;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.MergeImage:", value);
				lastUpdate = "0";
				return image;
			}
		}

		/// <summary>
		/// Draws image2, stretched to the size of image, at the origin of a copy of image; on
		/// failure the unchanged first image is returned.
		/// </summary>
		public Image MergeImage(Image image, Image image2)
		{
			try
			{
				Image image3 = new Bitmap(image);
				Image image4 = ResizeImageCanvas(image2, image.Size);
				using (Graphics graphics = Graphics.FromImage(image3))
				{
					graphics.DrawImage(image4, 0, 0);
					return image3;
				}
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.MergeImage2:", value);
				return image;
			}
		}

		/// <summary>
		/// BackgroundWorker raises RunWorkerCompleted through the synchronization context captured
		/// by RunWorkerAsync, so with a UI-thread caller the handlers run on the UI thread.
		/// </summary>
		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			mapUpdatedHandlerLocal?.Invoke();
		}

		/// <summary>
		/// Runs on the worker thread with the link/band/locator dictionary built by MergeImage. The
		/// result is stored even when the download returned null, stamped with the current UTC
		/// time, so a failed key is not retried until it is 15 minutes old.
		/// </summary>
		private void thread_DoWork_GetSpot(object sender, DoWorkEventArgs e)
		{
			try
			{
				Dictionary<string, string> dictionary = (Dictionary<string, string>)e.Argument;
				Image image = GetImageFromBaseLink(dictionary["link"]);
				ImageCache imageFromCache = Storage.Storage.TheImageCache.GetImageFromCache(dictionary["band"], dictionary["locator"]);
				// An existing entry (the stale-refresh case) is updated in place; otherwise a new
				// entry keyed by band and locator is added.
				if (imageFromCache != null)
				{
					imageFromCache.ClusterImage = image;
					imageFromCache.Band = dictionary["band"];
					imageFromCache.LastUpdate = DateTime.UtcNow;
					return;
				}
				ImageCache imageCache = new ImageCache
				{
					Band = dictionary["band"],
					Locator = dictionary["locator"],
					LastUpdate = DateTime.UtcNow,
					ClusterImage = image
				};
				Storage.Storage.TheImageCache.Add(imageCache);
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.thread_DoWork_GetSpot error:", value);
			}
		}

		/// <summary>
		/// Blocking HTTP GET with a 20-second timeout that decodes the response body as an image;
		/// any failure is logged and yields null.
		/// </summary>
		private Image GetImageFromBaseLink(string link)
		{
			Image result = null;
			try
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(link);
				httpWebRequest.AllowWriteStreamBuffering = true;
				httpWebRequest.UserAgent = "GalvoTra_v1.0";
				httpWebRequest.Referer = "https://www.logbook.example";
				httpWebRequest.Timeout = 20000;
				WebResponse response = httpWebRequest.GetResponse();
				result = Image.FromStream(response.GetResponseStream());
				response.Close();
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.GetImageFromBaseLink: Failed to get the image from LogOMAPI (https://api.logbook.example/grayline_detail/svg) - " + link, value);
				return null;
			}
			return result;
		}

		/// <summary>
		/// Draws one red, white-outlined square per distinct locator. A translucent green halo
		/// marks spots from the last five minutes or highlighted ones, and a translucent red disc
		/// marks highlighted spots. A spot that cannot be placed is logged and skipped, so the rest
		/// still draw.
		/// </summary>
		public Image SetClusterImage(ClusterItems items, Image image)
		{
			Bitmap bitmap = new Bitmap(image);
			try
			{
				int num = CalculateClusterRatio(bitmap.Width);
				using Graphics graphics = Graphics.FromImage(bitmap);
				SolidBrush brush = new SolidBrush(Color.Red);
				Pen pen = new Pen(Color.White);
				Pen pen2 = new Pen(Color.Gray);
				SolidBrush brush2 = new SolidBrush(Color.FromArgb(30, Color.LightGreen));
				SolidBrush brush3 = new SolidBrush(Color.FromArgb(70, Color.Red));
				List<string> list = new List<string>();
				List<string> list2 = new List<string>();
				foreach (ClusterItem item in items)
				{
					try
					{
						MaidenheadLocator.LatLong latLong = PointFromCoordinates(MaidenheadLocator.LocatorToLatLong(item.Locator), bitmap.Width, bitmap.Height);
						bool flag = false;
						// Linear search of already-drawn locators so each square is drawn once,
						// however many spots share that locator.
						foreach (string item2 in list)
						{
							if (item2 == item.Locator)
							{
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							list.Add(item.Locator);
							// Marker spans center − num to center + num: with num = 2 at x = 100
							// it covers pixels 98 through 102 (width 5).
							graphics.FillRectangle(brush, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
							graphics.DrawRectangle(pen, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
						}
						// Takes the first four characters of the spot time as HHmm and puts them
						// on today's UTC date. A time later than now is moved back a day: a spot
						// at 2350 seen at 00:10 UTC becomes yesterday 23:50.
						DateTime dateTime = DateTime.UtcNow.Date + DateTime.ParseExact(item.Time.ToString().Substring(0, 4), "HHmm", CultureInfo.CurrentCulture).TimeOfDay;
						if (dateTime > DateTime.UtcNow)
						{
							dateTime = dateTime.AddDays(-1.0);
						}
						if (DateTime.UtcNow.AddMinutes(-5.0) < dateTime || item.Highlighted)
						{
							// Counts how often this locator has qualified so far, so at most five
							// translucent halos stack on one place and its green does not
							// saturate.
							list2.Add(item.Locator);
							int num2 = 0;
							foreach (string item3 in list2)
							{
								if (item3 == item.Locator)
								{
									num2++;
								}
							}
							if (num2 <= 5)
							{
								graphics.FillEllipse(brush2, (int)latLong.Long - num * 8, (int)latLong.Lat - num * 8, num * 16 + 1, num * 16 + 1);
							}
						}
						if (item.Highlighted)
						{
							graphics.FillEllipse(brush3, (int)latLong.Long - num * 4, (int)latLong.Lat - num * 4, num * 8 + 1, num * 8 + 1);
						}
					}
					catch (Exception value)
					{
						LogWriter.Write("ImageManagement.SetClusterImage error for " + item.Callsign, value);
					}
				}
				return bitmap;
			}
			catch (Exception value2)
			{
				LogWriter.Write("SetClusterImage:", value2);
				return bitmap;
			}
		}

		/// <summary>
		/// Plain square markers only, capped at 300 items; the counter rises before drawing, so
		/// items that fail and are silently skipped still use up the cap.
		/// </summary>
		public Image SetSuperClusterImage(SuperClusterItems items, Image image)
		{
			Bitmap bitmap = new Bitmap(image);
			try
			{
				int num = CalculateClusterRatio(bitmap.Width);
				using Graphics graphics = Graphics.FromImage(bitmap);
				SolidBrush brush = new SolidBrush(Color.Red);
				Pen pen = new Pen(Color.White);
				Pen pen2 = new Pen(Color.Gray);
				SolidBrush brush2 = new SolidBrush(Color.FromArgb(30, Color.LightGreen));
				SolidBrush brush3 = new SolidBrush(Color.FromArgb(70, Color.Red));
				int num2 = 0;
				foreach (SuperClusterItem item in items)
				{
					if (num2 >= 300)
					{
						break;
					}
					try
					{
						num2++;
						MaidenheadLocator.LatLong latLong = PointFromCoordinates(MaidenheadLocator.LocatorToLatLong(item.Locator), bitmap.Width, bitmap.Height);
						graphics.FillRectangle(brush, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
						graphics.DrawRectangle(pen, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
					}
					catch
					{
					}
				}
				return bitmap;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.SetSuperClusterImage:", value);
				return bitmap;
			}
		}

		/// <summary>
		/// Outlines or fills whole four-character grid squares. The "AA" and "XX" subsquares give
		/// the south-west and north-east corners, which bound the square in pixels. Confirmed by
		/// paper QSL, eQSL or LoTW fills it red; merely worked draws a white outline. A grid
		/// shorter than four characters fails in Substring and the item is skipped silently.
		/// </summary>
		public Image SetLocatorImage(LocatorStatistics items, Image image)
		{
			Bitmap bitmap = new Bitmap(image);
			try
			{
				using Graphics graphics = Graphics.FromImage(bitmap);
				SolidBrush brush = new SolidBrush(Color.FromArgb(120, Color.Red));
				SolidBrush brush2 = new SolidBrush(Color.FromArgb(100, Color.Cyan));
				Pen pen = new Pen(Color.White);
				int num = 0;
				foreach (LocatorStatistic item in items)
				{
					try
					{
						num++;
						MaidenheadLocator.LatLong latLong = PointFromCoordinates(MaidenheadLocator.LocatorToLatLong(item.GridSquare.Substring(0, 4) + "AA"), bitmap.Width, bitmap.Height);
						MaidenheadLocator.LatLong latLong2 = PointFromCoordinates(MaidenheadLocator.LocatorToLatLong(item.GridSquare.Substring(0, 4) + "XX"), bitmap.Width, bitmap.Height);
						if (item.WorkedStatus.EqslConfirmed || item.WorkedStatus.QslConfirmed || item.WorkedStatus.LotwConfirmed)
						{
							// Screen y grows southward, so the rectangle starts at the north-east
							// corner's y, and its height is the south-west y minus the north-east
							// y.
							graphics.FillRectangle(brush, new Rectangle(new Point((int)latLong.Long, (int)latLong2.Lat), new Size((int)latLong2.Long - (int)latLong.Long, (int)latLong.Lat - (int)latLong2.Lat)));
						}
						else
						{
							graphics.DrawRectangle(pen, new Rectangle(new Point((int)latLong.Long, (int)latLong2.Lat), new Size((int)latLong2.Long - (int)latLong.Long, (int)latLong.Lat - (int)latLong2.Lat)));
						}
					}
					catch
					{
					}
				}
				return bitmap;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.SetLocatorImage:", value);
				return bitmap;
			}
		}

		/// <summary>
		/// One square per worked country, placed at the country's coordinates via its DXCC entry:
		/// cyan if confirmed under the chosen QSL type, red otherwise; countries not worked are
		/// skipped.
		/// </summary>
		public Image SetStatisticsImage(CountryStatistics stats, Image image, QSLType qslType)
		{
			Bitmap bitmap = new Bitmap(image);
			try
			{
				int num = CalculateClusterRatio(bitmap.Width);
				using Graphics graphics = Graphics.FromImage(bitmap);
				SolidBrush brush = new SolidBrush(Color.Red);
				SolidBrush brush2 = new SolidBrush(Color.Cyan);
				foreach (Statistic stat in stats)
				{
					if (!stat.Worked)
					{
						continue;
					}
					try
					{
						Country byDxcc = Storage.Storage.TheCountries.GetByDxcc(stat.TheCountry.Dxcc);
						MaidenheadLocator.LatLong latLong = PointFromCoordinates(MaidenheadLocator.ObtainCoordinatesFromCountry(byDxcc), bitmap.Width, bitmap.Height);
						bool flag = false;
						switch (qslType)
						{
							case QSLType.All:
							if (stat.WorkedStatus.EqslConfirmed || stat.WorkedStatus.QslConfirmed || stat.WorkedStatus.LotwConfirmed)
							{
								flag = true;
							}
							break;
							case QSLType.QSL:
							flag = stat.WorkedStatus.QslConfirmed;
							break;
							case QSLType.EQSL:
							flag = stat.WorkedStatus.EqslConfirmed;
							break;
							case QSLType.LOTW:
							flag = stat.WorkedStatus.LotwConfirmed;
							break;
							// The DXCC view accepts paper QSL or LoTW confirmations only; eQSL
							// does not count.
							case QSLType.DXCC:
							if (stat.WorkedStatus.QslConfirmed || stat.WorkedStatus.LotwConfirmed)
							{
								flag = true;
							}
							break;
						}
						if (flag)
						{
							graphics.FillRectangle(brush2, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
						}
						else
						{
							graphics.FillRectangle(brush, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
						}
					}
					catch
					{
					}
				}
				return bitmap;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.SetStaticsImage:", value);
				return bitmap;
			}
		}

		/// <summary>
		/// Marks each QSO with a fixed 5×5 square, placed by its gridsquare when present and
		/// otherwise by its DXCC country. The QSL status values "Y" and "F" both count as confirmed
		/// for the chosen QSL type.
		/// </summary>
		public Image SetStatisticsImage(Log log, Image image, QSLType qslType)
		{
			MaidenheadLocator.LatLong latLong = new MaidenheadLocator.LatLong();
			Bitmap bitmap = new Bitmap(image);
			try
			{
				CalculateClusterRatio(bitmap.Width);

			    using Graphics graphics = Graphics.FromImage(bitmap);
				SolidBrush brush = new SolidBrush(Color.Red);
				SolidBrush brush2 = new SolidBrush(Color.Cyan);
				foreach (QSO item in log)
				{
					try
					{
						latLong = new MaidenheadLocator.LatLong();
						if (!string.IsNullOrEmpty(item.Gridsquare))
						{
							latLong = PointFromCoordinates(MaidenheadLocator.LocatorToLatLong(item.Gridsquare), bitmap.Width, bitmap.Height);
						}
						else
						{
							Country byDxcc = Storage.Storage.TheCountries.GetByDxcc(item.Dxcc);
							latLong = PointFromCoordinates(MaidenheadLocator.ObtainCoordinatesFromCountry(byDxcc), bitmap.Width, bitmap.Height);
						}
						// A point of exactly (0,0) is the top-left pixel, which is also what
						// PointFromCoordinates returns after a failure, so such QSOs are skipped.
						if (latLong.Lat == 0.0 && latLong.Long == 0.0)
						{
							continue;
						}
						bool flag = false;
						switch (qslType)
						{
							case QSLType.All:
							if (item.QslRcvd == "Y" || item.EqslQslRcvd == "Y" || item.LotwQslRcvd == "Y" || item.QslRcvd == "F" || item.EqslQslRcvd == "F" || item.LotwQslRcvd == "F")
							{
								flag = true;
							}
							break;
							case QSLType.QSL:
							if (item.QslRcvd == "Y" || item.QslRcvd == "F")
							{
								flag = true;
							}
							break;
							case QSLType.EQSL:
							if (item.EqslQslRcvd == "Y" || item.EqslQslRcvd == "F")
							{
								flag = true;
							}
							break;
							case QSLType.LOTW:
							if (item.LotwQslRcvd == "Y" || item.LotwQslRcvd == "F")
							{
								flag = true;
							}
							break;
							case QSLType.DXCC:
							if (item.QslRcvd == "Y" || item.LotwQslRcvd == "Y" || item.QslRcvd == "F" || item.LotwQslRcvd == "F")
							{
								flag = true;
							}
							break;
						}
						if (flag)
						{
							graphics.FillRectangle(brush2, (int)latLong.Long - 2, (int)latLong.Lat - 2, 5, 5);
						}
						else
						{
							graphics.FillRectangle(brush, (int)latLong.Long - 2, (int)latLong.Lat - 2, 5, 5);
						}
					}
					catch
					{
					}
				}
				return bitmap;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.SetStaticsImage:", value);
				return bitmap;
			}
		}

		/// <summary>
		/// Draws the station's own square marker; the marker size follows CalculateClusterRatio for
		/// the image width.
		/// </summary>
		public Image SetMyPosition(MaidenheadLocator.LatLong coordinates, Image image)
		{
			Bitmap bitmap = new Bitmap(image);
			try
			{
				int num = CalculateClusterRatio(bitmap.Width);
				using Graphics graphics = Graphics.FromImage(bitmap);
			    var brush = new SolidBrush(Color.Red);
			    var pen = new Pen(Color.White);
			    var latLong = PointFromCoordinates(coordinates, bitmap.Width, bitmap.Height);
			    graphics.FillRectangle(brush, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
			    graphics.DrawRectangle(pen, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
				return bitmap;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.SetMyPosition:", value);
				return bitmap;
			}
		}

        /// <summary>
        /// Marks the first endpoint, green when validated and red otherwise, then draws the
        /// great-circle path as white segments between 102 points from PointsAlongPath. A segment
        /// is skipped when both pixels are equal, or when latitude or longitude jumps more than 50
        /// degrees between points. Such a jump happens where longitude wraps at ±180, and drawing
        /// it would put a line across the whole map.
        /// </summary>
        public Image DrawQSO(MaidenheadLocator.LatLong coordinates, MaidenheadLocator.LatLong coordinates2, Image image, bool validated)
        {
            var bitmap = new Bitmap(image);
            try
            {
                var latLong = PointFromCoordinates(coordinates, bitmap.Width, bitmap.Height);
                var latLong2 = PointFromCoordinates(coordinates2, bitmap.Width, bitmap.Height);
                var num = CalculateClusterRatio(bitmap.Width);
                using var graphics = Graphics.FromImage(bitmap);
                SolidBrush brush;
                if (validated)
                {
                    brush = new SolidBrush(Color.LightGreen);
                }
                else
                {
                    brush = new SolidBrush(Color.Red);
                }
                var pen = new Pen(Color.White);
                graphics.FillRectangle(brush, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
                graphics.DrawRectangle(pen, (int)latLong.Long - num, (int)latLong.Lat - num, num * 2 + 1, num * 2 + 1);
                var latLong3 = PointFromCoordinates(coordinates, bitmap.Width, bitmap.Height);
                // latLong4 keeps the previous point in degrees for the wrap test, while latLong3
                // keeps it in pixels for drawing.
                var latLong4 = coordinates;
                foreach (var item in PointsAlongPath(coordinates, coordinates2, 100))
                {
                    var latLong5 = PointFromCoordinates(item, bitmap.Width, bitmap.Height);
                    if (latLong3 == latLong5 || Math.Abs(latLong4.Lat - item.Lat) > 50.0 || Math.Abs(latLong4.Long - item.Long) > 50.0)
                    {
                        latLong3 = latLong5;
                        latLong4 = item;
                    }
                    else
                    {
                        graphics.DrawLine(pen, (int)latLong3.Long, (int)latLong3.Lat, (int)latLong5.Long, (int)latLong5.Lat);
                        latLong3 = latLong5;
                        latLong4 = item;
                    }
                }

            }
            catch (Exception value)
            {
                LogWriter.Write("ImageManagement.DrawQSO:", value);
            }
            return bitmap;
        }
        /// <summary>
        /// Returns numberOfPoints + 2 points: the start, then great-circle points at fractions 1/n,
        /// 2/n … n/n of the way, then the destination. With n = 100 the fractions step by 0.01, and
        /// the last one reaches about 1.0, the destination itself.
        /// </summary>
        private List<MaidenheadLocator.LatLong> PointsAlongPath(MaidenheadLocator.LatLong from, MaidenheadLocator.LatLong to, int numberOfPoints)
        {
            if (numberOfPoints <= 1)
            {
                throw new ArgumentException("must be at least 2");
            }

            var points = new List<MaidenheadLocator.LatLong>(numberOfPoints + 2) { from };

            var lat1 = MaidenheadLocator.DegToRad(@from.Lat);
            var lon1 = MaidenheadLocator.DegToRad(@from.Long);
            var lat2 = MaidenheadLocator.DegToRad(to.Lat);
            var lon2 = MaidenheadLocator.DegToRad(to.Long);

            var d = HaversineDistance(lat1, lon1, lat2, lon2);

            // Fractions are accumulated by repeated addition, so the last one can differ slightly
            // from exactly 1.
            var stepSize = 1d / (numberOfPoints);

            var i = stepSize;
            for (var j = 0; j < numberOfPoints; j++)
            {
                var point = PointFromIntermediatePoints(i, d, lat1, lon1, lat2, lon2);

                points.Add(point);
                i += stepSize;
            }

            points.Add(to);
            return points;
        }

        /// <summary>
        /// Spherical interpolation: A and B weight the two endpoints' unit vectors so the result
        /// lies a fraction f along the arc of angular length d. The vector is converted back to
        /// latitude and longitude in degrees. When both endpoints coincide d is 0, and A and B are
        /// 0/0, that is NaN.
        /// </summary>
        private MaidenheadLocator.LatLong PointFromIntermediatePoints(double f, double d, double lat1, double lon1, double lat2, double lon2)
        {
            var A = Math.Sin((1 - f) * d) / Math.Sin(d);
            var B = Math.Sin(f * d) / Math.Sin(d);

            var x = A * Math.Cos(lat1) * Math.Cos(lon1) + B * Math.Cos(lat2) * Math.Cos(lon2);
            var y = A * Math.Cos(lat1) * Math.Sin(lon1) + B * Math.Cos(lat2) * Math.Sin(lon2);

            var laT = Math.Atan2(A * Math.Sin(lat1) + B * Math.Sin(lat2), Math.Sqrt(x*x + y*y));
            var lnG = Math.Atan2(y, x);

            // Atan2 keeps longitude within ±180 degrees, which is what produces the jump that
            // DrawQSO detects.
            return new MaidenheadLocator.LatLong { Lat = MaidenheadLocator.RadToDeg(laT), Long = MaidenheadLocator.RadToDeg(lnG) };
        }

        /// <summary>
        /// Haversine formula on the unit sphere: returns the central angle in radians, not a
        /// distance in km. From (0°,0°) to (0°,90°) it gives 2·asin(√0.5) = π/2.
        /// </summary>
        private double HaversineDistance(double lat1, double long1, double lat2, double long2)
        {
            return 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((lat1 - lat2) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin((long1 - long2) / 2), 2)));
        }

        /// <summary>
        /// Builds TheWorldImageWithPos from the sun-shaded map, with the own-position marker when a
        /// gridsquare is configured. On failure it falls back to a copy of the unshaded
        /// TheWorldImage without a marker.
        /// </summary>
        public void CreateBitmapWithPosition()
		{
			try
			{
				ImageManagement imageManagement = new ImageManagement();
				if (Storage.Storage.TheUserConfiguration.My_gridsquare != string.Empty)
				{
					Storage.Storage.TheWorldImageWithPos = imageManagement.SetMyPosition(MaidenheadLocator.LocatorToLatLong(Storage.Storage.TheUserConfiguration.My_gridsquare), Storage.Storage.TheWorldImageWithSun);
				}
				else
				{
					Storage.Storage.TheWorldImageWithPos = new Bitmap(Storage.Storage.TheWorldImageWithSun);
				}
			}
			catch (Exception value)
			{
				Storage.Storage.TheWorldImageWithPos = new Bitmap(Storage.Storage.TheWorldImage);
				LogWriter.Write("ImageManagement.CreateBitmapWithPosition:", value);
			}
		}

		/// <summary>
		/// The sun shader is built at one third of the map size (a 1200×600 map gives 400×200)
		/// before Storage.Bmi is read. Bmi's alpha is cut to 15% and MergeImage stretches it back
		/// over the full map. A failure leaves TheWorldImageWithSun unchanged.
		/// </summary>
		public void MakeSunImage()
		{
			try
			{
				GrayLineManagement.MakeSunShader(Storage.Storage.TheWorldImage.Width / 3, Storage.Storage.TheWorldImage.Height / 3);
				Storage.Storage.TheWorldImageWithSun = MergeImage(Storage.Storage.TheWorldImage, SetImgOpacity(Storage.Storage.Bmi, 0.15));
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.MakeSunImage:", value);
			}
		}

		/// <summary>
		/// Inverse of PointFromCoordinates, done in integer arithmetic and truncated to whole
		/// degrees. On a 1200×600 image, x = 900 gives 900·360/1200 − 180 = 90, and y = 150 gives
		/// (600−150)·180/600 − 90 = 45.
		/// </summary>
		public string GetClickPosition(int width, int height, int x, int y)
		{
			try
			{
				MaidenheadLocator.LatLong coordinates = new MaidenheadLocator.LatLong();
				coordinates.Long = x * 360 / width - 180;
				coordinates.Lat = (height - y) * 180 / height - 90;
				return MaidenheadLocator.LatLongToLocator(coordinates);
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.GetClickPosition:", value);
				return string.Empty;
			}
		}

		/// <summary>
		/// Equirectangular projection into pixels, reusing LatLong with Long as x and Lat as y (y
		/// grows southward). On a 1200×600 map, lat 45, long 90 maps to x = 270·1200/360 = 900 and
		/// y = 600 − 135·600/180 = 150.
		/// </summary>
		private MaidenheadLocator.LatLong PointFromCoordinates(MaidenheadLocator.LatLong coordinates, int width, int height)
		{
			try
			{
				return new MaidenheadLocator.LatLong
				{
					Long = (coordinates.Long + 180.0) * width / 360.0,
					Lat = height - (coordinates.Lat + 90.0) * height / 180.0
				};
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.PointFromCoordinates: lat " + coordinates.Lat.ToString() + " long " + coordinates.Long.ToString(), value);
				return new MaidenheadLocator.LatLong();
			}
		}

		/// <summary>
		/// Scales to fit within size while keeping aspect ratio, using the smaller of the two
		/// ratios. Fitting 800×400 into 600×600 gives ratios 0.75 and 1.5, so the result is
		/// 600×300. On failure the original image is returned.
		/// </summary>
		private Image ResizeImage(Image imgToResize, Size size)
		{
			try
			{
				int width = imgToResize.Width;
				int height = imgToResize.Height;
				float num = 0f;
				float num2 = 0f;
				float num3 = 0f;
				num2 = (float)size.Width / (float)width;
				num3 = (float)size.Height / (float)height;
				num = ((!(num3 < num2)) ? num2 : num3);
				int width2 = (int)((float)width * num);
				int height2 = (int)((float)height * num);
				Bitmap bitmap = new Bitmap(width2, height2);
				Graphics graphics = Graphics.FromImage(bitmap);
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(imgToResize, 0, 0, width2, height2);
				graphics.Dispose();
				return bitmap;
			}
			catch
			{
				return imgToResize;
			}
		}

		/// <summary>
		/// Stretches to exactly the given size, ignoring aspect ratio, so an overlay lines up pixel
		/// for pixel with the map it is drawn on. On failure the original image is returned.
		/// </summary>
		private Image ResizeImageCanvas(Image imgToResize, Size size)
		{
			try
			{
				Bitmap bitmap = new Bitmap(size.Width, size.Height);
				Graphics graphics = Graphics.FromImage(bitmap);
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(imgToResize, 0, 0, size.Width, size.Height);
				graphics.Dispose();
				return bitmap;
			}
			catch
			{
				return imgToResize;
			}
		}

		/// <summary>
		/// Works on a clone locked as 32bpp ARGB, whose bytes are stored blue, green, red, alpha.
		/// Only the alpha byte of each non-transparent pixel is multiplied by opacity: 255 × 0.15
		/// becomes 38. Indexed-format images are returned unchanged.
		/// </summary>
		public static Image SetImgOpacity(Image originalImage, double opacity)
		{
			try
			{
				if ((originalImage.PixelFormat & PixelFormat.Indexed) != PixelFormat.Indexed)
				{
					Bitmap bitmap = (Bitmap)originalImage.Clone();
					PixelFormat format = PixelFormat.Format32bppArgb;
					Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
					BitmapData bitmapdata = bitmap.LockBits(rect, ImageLockMode.ReadWrite, format);
					IntPtr scan = bitmapdata.Scan0;
					// The buffer assumes four bytes per pixel with no row padding, which matches
					// the 32bpp format used in LockBits.
					int num = bitmap.Width * bitmap.Height * 4;
					byte[] array = new byte[num];
					Marshal.Copy(scan, array, 0, num);
					for (int i = 0; i < array.Length; i += 4)
					{
						if (array[i + 4 - 1] != 0)
						{
							// The three increments give offset 3, the alpha byte of the pixel
							// starting at i.
							int num2 = 0;
							num2++;
							num2++;
							num2++;
							array[i + num2] = (byte)((double)(int)array[i + num2] * opacity);
						}
					}
					Marshal.Copy(array, 0, scan, num);
					bitmap.UnlockBits(bitmapdata);
					return bitmap;
				}
				return originalImage;
			}
			catch (Exception value)
			{
				LogWriter.Write("ImageManagement.SetImageOpacity:", value);
				return originalImage;
			}
		}
	}
}
