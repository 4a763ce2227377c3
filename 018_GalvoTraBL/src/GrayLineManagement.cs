/*
 * Computes the sun's position for the current UTC time and paints a black and white day/night map
 * into the shared Storage.Storage.Bmi bitmap. MakeSunShader fills the static astronomy fields and
 * creates the bitmap. PerformTracking then has DrawBitmap build one daylight width per row and
 * GenerateBitmap paint those rows. The steps share state through static fields and the bitmap, so
 * they only give a valid map in that order.
 */
using System;

using GalvoTra.Common;
using GalvoTra.Storage;

namespace GalvoTra.BL {
	public static class GrayLineManagement {
		static double mjd;
		static double theLambda;
		static double theta;
		static double radiusVector;
		static double Stime;
		static double OMEGA;

		static DateTime processTimestamp;

		/// <summary>
		/// Fills SunRiseSet with one entry per row, holding a width in pixels, or -1 for a row the
		/// terminator does not cross.
		/// </summary>
		static void DrawBitmap(short[] SunRiseSet, int n, int SY, double theDeclination) {
			try {
				int RiTe = 0, ra, ko, i, j;
				var laststa = 0;
				var kp = 0;
				var first = true;
				for (j = 0; j < SY; j++) {
					SunRiseSet[j] = -1;
				}

				var PH = Math.Sin(-Functions.dtr(theDeclination));
				var PO = Math.Cos(-Functions.dtr(theDeclination));

				// Walks the terminator from -π/2 to π/2 in steps of π/100; the extra 0.001 keeps
				// the final point despite rounding.
				for (var step = -Math.PI / 2; step <= Math.PI / 2 + 0.001; step += Math.PI / 100) {
					var m1 = -PH * Math.Sin(step);
					var m3 = Math.Cos(step);
					var m5 = PO * Math.Sin(step);

					double Atime;
					if (m3 == 0 && m1 == 0)
						Atime = 0;
					else
						Atime = Functions.rtd(Math.Atan2(m3, m1));

					var delta = Functions.rtd(Math.Asin(m5));

					// Maps the latitude delta to a row, e.g. SY=180 and delta=0 gives row 90.
					RiTe = (int)(SY - ((delta + 90) * (SY / 180.0)));

					ko = (int)(Atime * (n / 360.0));
					if (first) {
						laststa = ko;
						kp = RiTe;
						first = false;
					}
					else {
						if (kp == RiTe) {
							SunRiseSet[SY - 1 - RiTe] = (short)(2 * (ko == 0 ? 1 : ko));
						}
						else {
							// When two successive points land on different rows, the columns for
							// the rows in between are interpolated linearly and rounded with
							// Floor(x+.5).
							var skuyy = (double)(ko - laststa) / (RiTe - kp);
							for (ra = kp; ra != RiTe; ra += Math.Sign(RiTe - kp)) {
								var updated = (int)(laststa + Math.Floor(skuyy * (double)(ra - kp) + .5));
								SunRiseSet[SY - 1 - ra] = (short)(2 * (updated == 0 ? 1 : updated));
							}
						}
						laststa = ko;
						kp = RiTe;
					}
				}

				// Starting from the edge chosen by the sign of the declination, scans toward row
				// SY/2 for the first filled row, then sets that row and all rows back to the edge
				// to n, marking them as day for the full width.
				int direction;
				if (theDeclination < 0) {
					RiTe = SY - 1;
					direction = -1;
				}
				else {
					RiTe = 0;
					direction = 1;
				}

				i = RiTe;
				while (i != (SY / 2)) {
					if (SunRiseSet[i] != -1) {
						for (;;) {
							SunRiseSet[i] = (short)n;
							if (i == RiTe)
								break;
							i -= direction;
						}
						break;
					}

					i += direction;
				}
			}
			catch (Exception ex) {
				LogWriter.Write(@"DrawSunMap exception", ex);
			}
		}

		/// <summary>
		/// Generate the black and white and position map with the map coordinates.
		/// </summary>
		static void GenerateBitmap(short[] SunriseSetX, int MapWidth) {
			try {
				var HA = Storage.Storage.Bmi.Width;
				var MaxY = Storage.Storage.Bmi.Height;

				for (var j = 0; j < MaxY; j++) {
					var jj = j;
					//it is night
					if (SunriseSetX[j] < 0) {
						for (var i = 0; i < HA; i++) {
							Storage.Storage.Bmi.SetPixel(i, jj, System.Drawing.Color.Black);
						}
					}
					else//it is day
					  {
						for (var i = 0; i < HA; i++) {
							Storage.Storage.Bmi.SetPixel(i, jj, System.Drawing.Color.Black);
						}

						//first daylight pixel of the row and daylight width.
						var point = (MapWidth - SunriseSetX[j] / 2 + HA) % HA;
						var Points = SunriseSetX[j];

						// A span past the right edge is split so that the rest wraps around to
						// column 0.
						if (point + Points > HA) {
							for (var i = point; i < HA; i++) {
								Storage.Storage.Bmi.SetPixel(i, jj, System.Drawing.Color.White);
							}

							for (var i = 0; i < point + Points - HA + 1; i++) {
								if (i >= 0 && i < HA)
									Storage.Storage.Bmi.SetPixel(i, jj, System.Drawing.Color.White);
							}
						}
						else//no wrap around.
						  {
							for (var i = point; i < point + Points + 1; i++) {
								if (i >= 0 && i < HA)
									Storage.Storage.Bmi.SetPixel(i, jj, System.Drawing.Color.White);
							}
						}
					}
				}
			}
			catch (Exception ex) {
				LogWriter.Write(@"GetPixelArray exception", ex);
			}
		}

		static void PerformTracking() {
			try {
				var Rt_Asc = new short[Storage.Storage.Bmi.Height];
				var set = new short[Storage.Storage.Bmi.Height];

				for (var i = 0; i < Storage.Storage.Bmi.Height; i++) {
					Rt_Asc[i] = set[i] = -1;
				}

				DrawBitmap(Rt_Asc, Storage.Storage.Bmi.Width, Storage.Storage.Bmi.Height, theta);

				// After the swap, set holds the array DrawBitmap filled.
				var Temp = Rt_Asc;
				Rt_Asc = set;
				set = Temp;

				Stime = Functions.fixangle(180 + (theLambda - (OMEGA * 15)));

				// Scales the angle to a pixel column, e.g. Stime 90 on a 720-wide map gives 180.
				var y = (int)(Stime * (Storage.Storage.Bmi.Width / 360.0));

				GenerateBitmap(set, y);
			}
			catch (Exception ex) {
				LogWriter.Write(@"ProcessMap exception", ex);
			}
		}

		/// <summary>
		/// Entry point.
		/// </summary>
		public static void MakeSunShader(int width, int height) {
			try {
				processTimestamp = DateTime.UtcNow;
				mjd = Astro.jtime(processTimestamp);
				//perform astronomical calculation
				Astro.sunpos(mjd, false, out theLambda, out theta, out radiusVector, out Stime);
				//greenwich star time
				OMEGA = Astro.gmst(mjd);

				// Each call replaces the shared bitmap; PerformTracking reads its size, so it must
				// be created first.
				Storage.Storage.Bmi = new System.Drawing.Bitmap(width, height);
				PerformTracking();
			}
			catch (Exception ex) {
				LogWriter.Write(@"MakeSunShader exception", ex);
			}
		}
	}
}
