using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace GalvoTra.BL {
	/// <summary>
	/// This class manages handling Google Earth integration.
	/// it allows generation of maidenhead locators based kml files to be visualized in Google Earth itself.
	/// </summary>
	public class GoogleEarthManagement {
		public GoogleEarthManagement() {

		}

		public void GenerateQsoLocatorMap(Log log, bool extrude, int gridsquareLevel = 6, int visualizationMode = 0) {
			var temporaryFileFullPath = string.Empty;

			try {
				//nothing to do no record at all
				if (log.Count == 0)
					return;

				//generate the maidenhead extended reference file.
				MaidenheadLocator.GenerateLocators(gridsquareLevel, string.Empty);

				//build the list of gridsquare
				var gridList = new KmlList(new Dictionary<string, string>());
				// A contact counts only when its grid square passes validation and is at least as
				// long as the chosen level. Longer squares are cut down to the level, so several
				// contacts can share one placemark.
				foreach (var qso in log) {
					//filter out all qso without grid square.
					//Ignore loc.leaving.home gridsquares 
					if ((!qso.Gridsquare.ToUpper().StartsWith(@"LOC.LEAVING"))
						&& Functions.ValidateMaidenHead(qso.Gridsquare.Trim())
						&& !string.IsNullOrEmpty(qso.Gridsquare)
						&& qso.Gridsquare.Length >= gridsquareLevel) {

						var currentMaiden = qso.Gridsquare.ToUpper();

						//normalize the current gridsquare to the level of gridsquare chosen by the user.
						if (currentMaiden.Length > gridsquareLevel)
							currentMaiden = currentMaiden.Substring(0, gridsquareLevel);
						else if (currentMaiden.Length < gridsquareLevel)
							continue;

						var currentGrid = gridList.GetByLocator(currentMaiden);
						if (currentGrid == null) {
							//register this new gridsquare in the list.
							currentGrid = new Kml(currentMaiden);
							currentGrid.AttachedLog.Add(qso);
							gridList.Add(currentGrid);
						}
						else
							currentGrid.AttachedLog.Add(qso);

						//add the key to key list
						if (gridList.Stats.GetKey(currentMaiden).Key == string.Empty)
							gridList.Stats.Add(new AwardStatistic(currentMaiden, currentMaiden));

						gridList.Stats.AddKeyBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, currentMaiden, SubmissionStatusEnum.NotSent);
					}
				}

				//no record to write into kml file.
				if (gridList.Count <= 0)
					return;

				//make sure the output folder exist before proceeding to file generation
				if (!Directory.Exists(Constants.Log4OMTemporaryFolder))
					Directory.CreateDirectory(Constants.Log4OMTemporaryFolder);

				//generate file name built with the current date.
				temporaryFileFullPath = Constants.Log4OMTemporaryFolder + DateTime.UtcNow.ToString(@"yyyyMMddHHmmss") + @".kml";

				//write the kml header.
				WriteKmlHeader(temporaryFileFullPath);

				//then generate the final file.
				using (var outputfile = new StreamWriter(temporaryFileFullPath, true)) {
					// A failure while writing one grid square is logged and that square is
					// skipped, so the rest of the map is still written.
					foreach (var selectedGrid in gridList) {
						try {
							var selectedGridCenter = new MaidenheadLocator.LatLong();

							//convert into coordinate the selected maidenhead and get the matching box for a grid level.
							selectedGridCenter = MaidenheadLocator.LocatorToLatLong(selectedGrid.Locator);

							var description = @"<![CDATA[Work with ";
							foreach (var attachedQso in selectedGrid.AttachedLog) {
								description += attachedQso.Call + @" " + attachedQso.ShortLogInformation() + @"<br />";
							}
							description += @"]]>";

							outputfile.WriteLine(@"<Placemark id=""placemark" + selectedGrid.Locator + @""">");
							outputfile.WriteLine(@" <name>Maidenhead grid level " + selectedGrid.Locator + @"</name>");
							outputfile.WriteLine(@" <description>" + description + @"</description>");

							//depending on the visualzation mode flags, the color appearance will change
							switch (visualizationMode) {
								//QSO position
								case 0:
									outputfile.WriteLine(@"<styleUrl>#manyqsoxstyle</styleUrl>");
									break;
								//QSL  Visualization
								case 1:
									if (gridList.Stats.GetKey(selectedGrid.Locator).WorkedStatus.QslConfirmed)
										outputfile.WriteLine(@"<styleUrl>#confirmedxstyle</styleUrl>");
									else
										outputfile.WriteLine(@"<styleUrl>#notconfirmedxstyle</styleUrl>");
									break;
								//LoTW Visualization
								case 2:
									if (gridList.Stats.GetKey(selectedGrid.Locator).WorkedStatus.LotwConfirmed)
										outputfile.WriteLine(@"<styleUrl>#confirmedxstyle</styleUrl>");
									else
										outputfile.WriteLine(@"<styleUrl>#notconfirmedxstyle</styleUrl>");
									break;
								//eQSL Visualization
								case 3:
									if (gridList.Stats.GetKey(selectedGrid.Locator).WorkedStatus.EqslConfirmed)
										outputfile.WriteLine(@"<styleUrl>#confirmedxstyle</styleUrl>");
									else
										outputfile.WriteLine(@"<styleUrl>#notconfirmedxstyle</styleUrl>");
									break;
								//LoTW or QSL Visualization
								case 4:
									if (gridList.Stats.GetKey(selectedGrid.Locator).WorkedStatus.LotwAndQslConfirmed)
										outputfile.WriteLine(@"<styleUrl>#confirmedxstyle</styleUrl>");
									else
										outputfile.WriteLine(@"<styleUrl>#notconfirmedxstyle</styleUrl>");
									break;
							}

							//Kml coordinates
							var polygon = string.Empty;

							if (extrude) {
								//arbitrary scale factor for the heigth.
								var extrudedHeight = 0;
								// Only levels 2 to 10 in steps of two get a height. Any other
								// level leaves it at 0, so the polygon is built as if extrusion
								// were off.
								switch (gridsquareLevel) {
									case 2:
									case 4:
									case 6:
										extrudedHeight = 10000;
										break;
									case 8:
									case 10:
										extrudedHeight = 100000;
										break;
								}
								// The extruded height grows with the number of "<br />"-separated
								// parts in the description. Split always returns at least one
								// element, so the height is never zero. For example, level 6 with
								// two parts gives 20000.
								polygon = MaidenheadLocator.LocatorCoordinates(selectedGrid.Locator, extrudedHeight * description.Split(new[] { @"<br />" }, StringSplitOptions.None).Count(), true);
							}
							else {
								polygon = MaidenheadLocator.LocatorCoordinates(selectedGrid.Locator, 0, true);
							}

							//skip gridsquare not matching the set gridsquare level
							if (string.IsNullOrEmpty(polygon))
								continue;

							outputfile.WriteLine(@"<MultiGeometry>");
							outputfile.WriteLine(@" <Point>");
							// Decimal commas are turned into points, because culture-formatted
							// numbers would otherwise break the comma-separated KML coordinates.
							outputfile.WriteLine(@"    <coordinates>" + selectedGridCenter.Long.ToString().Replace(@",", @".") + @"," + selectedGridCenter.Lat.ToString().Replace(@",", @".") + @"," + 0 + @" </coordinates>");
							outputfile.WriteLine(@" </Point>");
							outputfile.WriteLine(@" <Polygon>");
							if (extrude) {
								outputfile.WriteLine(@"  <extrude>1</extrude>");
								outputfile.WriteLine(@"  <altitudeMode>relativeToGround</altitudeMode>");
							}
							else {
								outputfile.WriteLine(@"  <extrude>0</extrude>");
								outputfile.WriteLine(@"  <altitudeMode>clampToGround</altitudeMode>");
							}
							outputfile.WriteLine(@"  <outerBoundaryIs>");
							outputfile.WriteLine(@"   <LinearRing>");
							outputfile.WriteLine(@"    <coordinates>");
							outputfile.WriteLine(polygon.Replace(@" ", @",").Replace(@";", @" "));
							outputfile.WriteLine(@"    </coordinates>");
							outputfile.WriteLine(@"   </LinearRing>");
							outputfile.WriteLine(@"  </outerBoundaryIs>");
							outputfile.WriteLine(@" </Polygon>");
							outputfile.WriteLine(@"</MultiGeometry>");
							outputfile.WriteLine(@"</Placemark>");
						}
						catch (Exception ex) {
							LogWriter.Write(ex);
						}
					}

					//Add me: a profile with no home locator has no own-QTH placemark.
					var me = MaidenheadLocator.LocatorToLatLong(Storage.Storage.TheUserConfiguration.My_gridsquare);
					if (me != null) {
						outputfile.WriteLine(@"<Placemark id=""placemarkxme01"">");
						outputfile.WriteLine(@" <description><![CDATA[Personal QTH at location " + me.Long.ToString().Replace(@",", @".") + @",");
						outputfile.WriteLine(me.Lat.ToString().Replace(@",", @".") + @".]]></description>");
						outputfile.WriteLine(@" <styleUrl>#mestyle</styleUrl>");
						outputfile.WriteLine(@" <Point id=""pointme01"">");
						outputfile.WriteLine(@"  <altitudeMode>absolute</altitudeMode>");
						outputfile.WriteLine(@"  <coordinates>" + me.Long.ToString().Replace(@",", @".") + @"," + me.Lat.ToString().Replace(@",", @".") + @",0</coordinates>");
						outputfile.WriteLine(@" </Point>");
						outputfile.WriteLine(@"</Placemark>");
					}

					//End
					outputfile.WriteLine(@"</Document>");
					outputfile.WriteLine(@"</kml>");
				}

			}
			catch (Exception theException) {
				LogWriter.Write(theException);
			}
			finally {
				// The finally block runs even after an exception, so a partly written file is
				// still opened if it exists.
				try {
					if (File.Exists(temporaryFileFullPath)) {
						var psi = new ProcessStartInfo();
						psi.FileName = temporaryFileFullPath;
						psi.WindowStyle = ProcessWindowStyle.Minimized;
						// Shell execute hands the .kml file to whatever program is registered for
						// that extension.
						psi.UseShellExecute = true;

						LogWriter.Write(@"started :" + temporaryFileFullPath, LogWriter.Log4OmLogLevel.Debug);
						Process.Start(psi);
					}
					else
						LogWriter.Write(@"started :" + temporaryFileFullPath + @" but file does not exist!", LogWriter.Log4OmLogLevel.Error);
				}
				catch (Exception ex) {
					LogWriter.Write(@"opening :" + temporaryFileFullPath, ex);
				}
			}
		}

		/// <summary>
		/// Creates the kml file and writes its header and style definitions.
		/// </summary>
		private void WriteKmlHeader(string fileFullPath) {
			try {
				using (var writer = new StreamWriter(fileFullPath)) {
					writer.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
					writer.WriteLine(@"<kml xmlns=""http://www.opengis.net/kml/2.2"">");
					writer.WriteLine(@"<Document>");
					writer.WriteLine(@"");
					writer.WriteLine(@"");

					WriteStyle(writer, @"", @"");
					writer.WriteLine(@"");

					WriteStyle(writer, @"", @"");
					writer.WriteLine(@"");

					WriteStyle(writer, @"", @"");
				}
			}
			catch (Exception ex) {
				LogWriter.Write(ex);
				// The error is rethrown so the caller stops before appending placemarks to a file
				// with no header.
				throw;
			}
		}

		/// <summary>
		/// Writes one style block of the kml header.
		/// </summary>
		private static void WriteStyle(StreamWriter writer, string styleLine, string colorLine) {
			writer.WriteLine(@"");
			writer.WriteLine(@"");
			writer.WriteLine(@"");
			writer.WriteLine(@"");
			writer.WriteLine(styleLine);
			writer.WriteLine(@"");
			writer.WriteLine(@"");
			writer.WriteLine(@"");
			writer.WriteLine(styleLine);
			writer.WriteLine(@"");
			writer.WriteLine(@"");
			writer.WriteLine(@"");
			writer.WriteLine(colorLine);
			writer.WriteLine(@"");
			writer.WriteLine(@"");
		}
	}
}
