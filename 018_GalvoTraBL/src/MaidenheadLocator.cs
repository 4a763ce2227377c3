/*
 * Converts between Maidenhead grid locators and decimal latitude/longitude, and builds on that
 * conversion for great-circle distance, bearing, destination points, locator lists and polygon
 * outlines. Locators are decoded pair by pair into the centre of the cell they name: a 20°×10°
 * field, then a 2°×1° square, then a 1/12°×1/24° subsquare, then tenths and twenty-fourths of
 * those. The result is held in the nested LatLong class, and LatLongToLocator walks the same pairs
 * in reverse using repeated remainders. Distance and Azimuth accept either locators or LatLong
 * values, so their string overloads depend on LocatorToLatLong and turn its failures into a zero
 * result through their catch blocks. Every method of the outer class is static and its static
 * fields are only read. Most methods catch exceptions and return a neutral value such as null, an
 * empty string, an empty list, 0 or a LatLong at 0,0.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GalvoTra.BE;

namespace GalvoTra.BL
{
    /// <summary>
    /// The nested LatLong type lives inside this class, so callers outside refer to it as
    /// MaidenheadLocator.LatLong.
    /// </summary>
    public class MaidenheadLocator
    {
        /// <summary>
        /// Approximations of π/180 and 180/π used only by CalculateDerivedPosition; they carry
        /// fewer digits than the Math.PI based DegToRad and RadToDeg, so results from the two paths
        /// can differ very slightly.
        /// </summary>
        static double DegToRadFactor = 0.0174532925;
        static double RadToDegFactor = 57.2957795;
        /// <summary>
        /// One full turn in radians, used to wrap longitude in CalculateDerivedPosition.
        /// </summary>
        static double TwoPi = 2.0 * (double)Math.PI;

        /// <summary>
        /// Returns the centre of the cell named by a 2, 4, 6, 8 or 10 character locator. Each pair
        /// adds one longitude term and one latitude term, and only the last pair gets the +0.5 that
        /// moves from the cell's south-west corner to its middle.
        /// </summary>
        public static LatLong LocatorToLatLong(string locator)
        {
            // Null or empty input returns null, not a LatLong. Whitespace-only text passes this
            // check, is trimmed to empty below, matches no pattern and ends as 0,0.
            if (string.IsNullOrEmpty(locator)) return null;
            // Created before the try so that the catch can return it.
            LatLong latlong = new LatLong();
            try
            {
                // Trimming and upper-casing lets text such as " jn45ab " match the upper-case-only
                // patterns below.
                locator = locator.Trim().ToUpper();
                if (Regex.IsMatch(locator, "^[A-R][A-R]$"))
                {
                    // 65 is 'A', so each letter becomes its alphabet index. 'J' gives 9 and
                    // (9+0.5)*20-180 = 10; 'N' gives 13 and (13+0.5)*10-90 = 45. So "JN" decodes
                    // to 45N 10E, the middle of its field.
                    latlong.Long = (((double)locator[0] - 65.0 + 0.5) * 20.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0 + 0.5) * 10.0) - 90.0;
                    return latlong;
                }
                else if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9]$"))
                {
                    // 48 is '0', so the digits count 2° of longitude and 1° of latitude inside the
                    // field. "JN45" gives 9*20 + 4.5*2 - 180 = 9 and 13*10 + 5.5 - 90 = 45.5.
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0 + 0.5) * 2.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0 + 0.5) * 1.0) - 90.0;
                    return latlong;
                }
                else if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9][A-X][A-X]$"))
                {
                    // Subsquare letters A-X split the square into 24 columns of 1/12° and 24 rows
                    // of 1/24°. "JN45AA" gives 8 + 0.5/12 ≈ 8.0417 east and 45 + 0.5/24 ≈ 45.0208
                    // north.
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0) * 2.0) + (((double)locator[4] - 65.0 + 0.5) / 12.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0) * 1.0) + (((double)locator[5] - 65.0 + 0.5) / 24.0) - 90.0;
                    return latlong;
                }
                else if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9][A-X][A-X][0-9][0-9]$"))
                {
                    // The extended digit pair divides the subsquare by ten again, giving cells of
                    // 1/120° by 1/240°. The centring half now applies only to these digits.
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0) * 2.0) + (((double)locator[4] - 65.0) / 12.0) + (((double)locator[6] - 48.0 + 0.5) / 120.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0) * 1.0) + (((double)locator[5] - 65.0) / 24.0) + (((double)locator[7] - 48.0 + 0.5) / 240.0) - 90.0;
                    return latlong;
                }
                else if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9][A-X][A-X][0-9][0-9][A-X][A-X]$"))
                {
                    // The last letter pair divides each extended cell into 24 by 24, so a cell
                    // spans 1/2880° of longitude and 1/5760° of latitude.
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0) * 2.0) + (((double)locator[4] - 65.0) / 12.0) + (((double)locator[6] - 48.0) / 120.0) + (((((double)locator[8] - 65.0 + 0.5) / 120.0) / 24.0)) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0) * 1.0) + (((double)locator[5] - 65.0) / 24.0) + (((double)locator[7] - 48.0) / 240.0) + (((((double)locator[9] - 65.0 + 0.5) / 240.0) / 24.0)) - 90.0;
                    return latlong;
                }
                else
                {
                    // Unmatched text ends up here, for example a single letter, S-Z in the first
                    // pair or an odd length. The debug-mode FormatException is thrown inside the
                    // try, so the catch below still returns this LatLong with its default 0,0.
                    if (Storage.Storage.DebugMode) throw new FormatException("Valore locator non valido: " + locator);
                    latlong.Lat = 0;
                    latlong.Long = 0;
                    return latlong;
                }
            }
            catch
            {
                // The LatLong is returned as it stands, which after the debug-mode throw is still
                // 0,0.
                return latlong;
            }
        }

        /// <summary>
        /// Shorthand overloads that forward to the full overload; those without Ext ask for the
        /// six-character form.
        /// </summary>
        public static string LatLongToLocator(LatLong ll) { return LatLongToLocator(ll.Lat, ll.Long, 0); }
        public static string LatLongToLocator(LatLong ll, int Ext) { return LatLongToLocator(ll.Lat, ll.Long, Ext); }
        public static string LatLongToLocator(double Lat, double Long) { return LatLongToLocator(Lat, Long, 0); }

        /// <summary>
        /// Ext parametro riservato, 0 restituisce un QTH "standard" (6 caratteri: "IM70EU"),
        /// ogni incremento restituisce un QTH + 2 caratteri come definizione piu' esatta.
        /// Ext 1 restituisce "IM70EU00", Ext 2 restituisce "IM70EU00AA"...
        /// </summary>
        public static string LatLongToLocator(double Lat, double Long, int Ext)
        {
            // Works on offsets from the south-west corner of the grid, so Lat becomes 0..180 and
            // Long 0..360. Each stage picks a character with Math.Floor, then keeps only the
            // remainder inside the chosen cell for the next stage.
            try
            {
                string ret = string.Empty;
                Lat += 90;
                Long += 180.0;

                // Example: 45.5N 9E becomes Lat 135.5 and Long 189. That gives 65+floor(9.45) =
                // 'J' and 65+floor(13.55) = 'N'.
                ret += ((char)(65 + Math.Floor(Long / 20.0))).ToString();
                ret += ((char)(65 + Math.Floor(Lat / 10.0))).ToString();

                // Math.IEEERemainder rounds the quotient to the nearest integer, so it can return
                // a negative value down to minus half the divisor. Adding the divisor back gives
                // the offset inside the field. For Long 189 the quotient 9.45 rounds to 9 and
                // leaves 9. For Lat 135.5 the quotient 13.55 rounds to 14 and leaves -4.5, which
                // becomes 5.5.
                Long = Math.IEEERemainder(Long, 20.0); if (Long < 0) Long += 20.0;
                Lat = Math.IEEERemainder(Lat, 10.0); if (Lat < 0) Lat += 10.0;

                // Continuing the example, floor(9/2) = 4 and floor(5.5/1) = 5 complete "JN45".
                ret += ((char)(48 + Math.Floor(Long / 2.0))).ToString();
                ret += ((char)(48 + Math.Floor(Lat / 1.0))).ToString();

                // Offsets inside the 2°×1° square. In the example 9 leaves 1; for 5.5 the quotient
                // 5.5 rounds to the even 6, leaving -0.5, which is corrected to 0.5.
                Long = Math.IEEERemainder(Long, 2.0); if (Long < 0) Long += 2.0;
                Lat = Math.IEEERemainder(Lat, 1.0); if (Lat < 0) Lat += 1.0;

                // Multiplying by 12 and by 24 maps the offsets onto 24 columns and 24 rows. 1*12
                // and 0.5*24 both give 12, i.e. 'M', so 45.5N 9E encodes as "JN45MM", the
                // subsquare at the centre of JN45.
                ret += ((char)(65 + Math.Floor(Long * 12.0))).ToString();
                ret += ((char)(65 + Math.Floor(Lat * 24.0))).ToString();

                // The divisors are 1/12 and 1/24, the subsquare size, leaving the offset inside
                // the chosen subsquare for the optional extended pairs.
                Long = Math.IEEERemainder(Long, 0.08333333333333333); if (Long < 0) Long += 0.08333333333333333;
                Lat = Math.IEEERemainder(Lat, 0.041666666666666664); if (Lat < 0) Lat += 0.041666666666666664;

                // Ext 1 appends a digit pair that splits the subsquare into tenths: 120 columns
                // per degree of longitude and 240 rows per degree of latitude. Any Ext of 2 or
                // more also appends the letter pair, and nothing finer is produced.
                if (Ext >= 1) 
                {
                    ret += ((char)(48 + Math.Floor(Long * 120.0))).ToString();
                    ret += ((char)(48 + Math.Floor(Lat * 240.0))).ToString();

                    // The divisors are 1/120 and 1/240, the size of the extended cell.
                    Long = Math.IEEERemainder(Long, 0.008333333333333333); if (Long < 0) Long += 0.008333333333333333;
                    Lat = Math.IEEERemainder(Lat, 0.004166666666666667); if (Lat < 0) Lat += 0.004166666666666667;
                }

                if (Ext >= 2)
                {
                    // Multiplying by 120*24 and 240*24 maps the remaining offset onto the 24
                    // letters A-X of each extended cell.
                    ret += ((char)(65 + Math.Floor(Long * 120.0 * 24.0))).ToString();
                    ret += ((char)(65 + Math.Floor(Lat * 240.0 * 24.0))).ToString();

                    Long = Math.IEEERemainder(Long, 0.00034722222222222224); if (Long < 0) Long += 0.00034722222222222224;
                    Lat = Math.IEEERemainder(Lat, 0.00017361111111111112); if (Lat < 0) Lat += 0.00017361111111111112;
                }
                return ret;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// These conversions use Math.PI and serve Distance and Azimuth: 180 degrees corresponds to
        /// π radians.
        /// </summary>
        public static double RadToDeg(double rad) { return (rad / Math.PI) * 180.0; }
        public static double DegToRad(double deg) { return (deg / 180.0) * Math.PI; }

#region Distance & Azimut

        /// <summary>
        /// Both locators are decoded to cell centres first, so two locators in the same cell give 0
        /// and the result is the distance between centres. A null or empty locator decodes to null,
        /// which sends the LatLong overload into its catch and returns 0.
        /// </summary>
        public static double Distance(string A, string B) { return Distance(LocatorToLatLong(A), LocatorToLatLong(B)); }

        /// <summary>
        /// Great-circle distance in kilometres on a sphere of radius 6378 km, computed with the
        /// spherical law of cosines.
        /// </summary>
        public static double Distance(LatLong A, LatLong B)
        {
            double cosD, D, dist;
            try
            {
                // Exactly equal points skip the formula. Rounding could otherwise push cosD
                // slightly above 1, and Math.Sqrt of the resulting negative number would give NaN
                // instead of 0.
                if(A.CompareTo(B) == 0) { dist = 0.0; }
                else
                {
                    double LatARad = DegToRad(A.Lat);
                    double LongARad = DegToRad(A.Long);
                    double LatBRad = DegToRad(B.Lat);
                    double LongBRad = DegToRad(B.Long);

                    // cosD is the cosine of the central angle between the two points.
                    cosD = Math.Cos(LongARad - LongBRad) * Math.Cos(LatARad) * Math.Cos(LatBRad) + Math.Sin(LatARad) * Math.Sin(LatBRad);
                    // atan(|sin/cos|) yields 0..π/2, and the next line reflects it for obtuse
                    // angles, so D covers 0..π. When cosD is 0 the division gives infinity and
                    // Atan returns π/2.
                    D = Math.Atan(Math.Abs(Math.Sqrt(1.0 - cosD * cosD) / cosD));
                    if (cosD < 0.0) D = Math.PI - D;
                    // Example: from 45N 9E to 45.5N 9E, D is 0.5° = 0.008727 rad, and 0.008727 *
                    // 6378 ≈ 55.7 km.
                    dist = 6378.0 * D;
                }
            }
            catch { dist = 0f; }
            return dist;
        }

        /// <summary>
        /// Returns the point reached by travelling rangeKm from source along an initial bearing
        /// given in degrees clockwise from north, on the same 6378 km sphere as Distance. Unlike
        /// the other methods it has no catch, so source must not be null.
        /// </summary>
        public static LatLong CalculateDerivedPosition(LatLong source, double rangeKm, double bearing)
        {
            double latA = source.Lat * DegToRadFactor;
            double lonA = source.Long * DegToRadFactor;

            // Angular distance in radians is arc length over radius; 100 km gives about 0.01568
            // rad.
            double angularDistance = rangeKm / 6378;

            double trueCourse = bearing * DegToRadFactor;

            // Destination latitude. A bearing of 0 reduces this to asin(sin(latA +
            // angularDistance)), i.e. a move straight north.
            double lat = Math.Asin(Math.Sin(latA) * Math.Cos(angularDistance) + Math.Cos(latA) * Math.Sin(angularDistance) * Math.Cos(trueCourse));

            // Atan2 keeps the sign of the longitude change, east for bearings 0..180 and west
            // otherwise. It reads the new lat, so it must come after the previous line.
            double dlon = Math.Atan2(Math.Sin(trueCourse) * Math.Sin(angularDistance) * Math.Cos(latA), Math.Cos(angularDistance) - Math.Sin(latA) * Math.Sin(lat));

            // Shifting by π, taking the remainder by 2π and shifting back wraps an eastward
            // overshoot. A sum of 190° becomes (190+180) % 360 - 180 = -170°.
            double lon = ((lonA + dlon + Math.PI) % TwoPi) - Math.PI;

            return new LatLong(lat * RadToDegFactor, lon * RadToDegFactor);
        }

        /// <summary>
        /// Bearing from the centre of locator A to the centre of locator B. A null decode ends in
        /// the LatLong overload's catch and returns 0.
        /// </summary>
        public static double Azimuth(string A, string B) { return Azimuth(LocatorToLatLong(A), LocatorToLatLong(B)); }

        /// <summary>
        /// Initial great-circle bearing from A to B in degrees: 0 is north, the value grows
        /// clockwise, and the range is [0, 360).
        /// </summary>
        public static double Azimuth(LatLong A, LatLong B)
        {
            double cosD, dist, LatARad, LongARad, LatBRad, LongBRad, D, Y, X;
            try
            {
                // Identical points have no defined bearing, so 0 is returned; this is the same
                // value as due north.
                if(A.CompareTo(B) == 0) { return 0.0; }
                else 
                {
                    LatARad = DegToRad(A.Lat);
                    LongARad = DegToRad(A.Long);
                    LatBRad = DegToRad(B.Lat);
                    LongBRad = DegToRad(B.Long);

                    // Central angle between the points, computed as in Distance; the cosine term
                    // below needs it.
                    cosD = Math.Cos(LongARad - LongBRad) * Math.Cos(LatARad) * Math.Cos(LatBRad) + Math.Sin(LatARad) * Math.Sin(LatBRad);
                    dist = Math.Atan(Math.Abs(Math.Sqrt(1.0 - cosD * cosD) / cosD));
                    if (cosD < 0.0) dist = Math.PI - dist;

                    // Y and the reused cosD are the sine and cosine parts of the bearing. Both are
                    // scaled by cos(LatA)·sin(dist), which is never negative, so their ratio is
                    // tan of the bearing and their signs give the quadrant.
                    Y = Math.Sin(LongBRad - LongARad) * Math.Cos(LatBRad) * Math.Cos(LatARad);
                    cosD = Math.Sin(LatBRad) - Math.Sin(LatARad) * Math.Cos(dist);
                    // Atan of the absolute ratio gives 0..π/2, and the next three lines fix the
                    // quadrant. A negative cosine part (target to the south) mirrors it to π - D,
                    // a negative Y (target to the west) negates it, and a negative result is
                    // lifted by 2π. Example: a target due west on the equator has Y < 0 and a
                    // cosine part of 0, so D goes π/2 → -π/2 → 3π/2, which is 270°.
                    D = Math.Atan(Math.Abs(Y / cosD));
                    if (cosD < 0.0) D = Math.PI - D;
                    if (Y < 0.0) D = -D;
                    if (D < 0.0) D = D + 2.0 * Math.PI;
                    return RadToDeg(D);
                }
            }
            catch
            {
                // Any exception returns 0, the same value as a bearing of due north.
                return 0d;
            }
        }

        /// <summary>
        /// Restituisce l'angolo riflesso.
        /// </summary>
        public static double ReverseAzimuth(double azimuth)
        {
            try
            {
                // Opposite direction in degrees: 90 gives 270 and 270 gives 90. 180 falls in the
                // first branch and gives 360 rather than 0.
                if (azimuth <= 180.0) return azimuth + 180.0;
                return azimuth - 180d;
            }
            catch { return 0.0; }
        }

#endregion Distance & Azimut

#region ObtainLocator...

        /// <summary>
        /// Parses the country's Latitude and Longitude text, of the form "41.54 N", into a signed
        /// LatLong. A null country or any parse failure leaves the result at its default 0,0.
        /// </summary>
        public static LatLong ObtainCoordinatesFromCountry(Country country)
        {
            // Created before the try so the empty catch can return it unchanged.
            LatLong coords = new LatLong();

            double Lat = 0;
            double Lon = 0;
            try
            {
                string[] tmp;

                // Removing the hemisphere suffix and splitting on '.' lets each part be parsed as
                // a whole number, so the current culture's decimal separator does not matter.
                // "41.54 N" gives {"41", "54"}.
                tmp = (country.Latitude.Replace(" S", String.Empty).Replace(" N", string.Empty).Split('.'));
                // The fraction is divided by a power of ten built as "1" followed by one zero per
                // fraction digit: "54" gives 100, and 41 + 54/100 = 41.54. Text without a '.' has
                // no tmp[1], and a fraction of ten or more digits makes that power exceed int.
                // Both cases throw into the empty catch.
                Lat = double.Parse(tmp[0]) + (double.Parse(tmp[1]) / int.Parse("1".PadRight(tmp[1].Length + 1, '0')));

                tmp = country.Longitude.Replace(" E", String.Empty).Replace(" W", string.Empty).Split('.');
                Lon = double.Parse(tmp[0]) + (double.Parse(tmp[1]) / int.Parse("1".PadRight(tmp[1].Length + 1, '0')));

                // Signs are applied only after both numbers parse, so a failure in the longitude
                // leaves the latitude unset too. A suffix other than N/S or E/W leaves that
                // coordinate at 0.
                if (country.Latitude.EndsWith(" N")) coords.Lat = Lat;
                else if (country.Latitude.EndsWith(" S")) coords.Lat = Lat * -1;

                if (country.Longitude.EndsWith(" W")) coords.Long = Lon * -1;
                else if (country.Longitude.EndsWith(" E")) coords.Long = Lon;

            }
            catch { }
            return coords;
        }

        public static string ObtainLocatorFromCountry(Country country)
        {
            // A country whose coordinates fail to parse becomes 0,0, which the six-character
            // overload encodes as "JJ00AA".
            return LatLongToLocator(ObtainCoordinatesFromCountry(country));
        }

        #endregion ObtainLocator...

#region GenerateLocators

        /// <summary>
        /// Genera la lista di locator corrispondente al livello funzionale di dettaglio scelto.
        /// </summary>
        /// <param name="level">Livello di dettaglio (2-6).</param>
        /// <param name="startingLocator">Locator da cui partire, se omesso genera dall'inizio.</param>
        public static List<string> GenerateLocators(int level, string startingLocator)
        {
            // The level chooses the locator length: 1 gives two characters, 2 gives four, and any
            // other value gives six.
            try
            {
                // FirstLevel holds the 18 field letters A-R and SecondLevel the 24 subsquare
                // letters A-X; both are indexed by position.
                string FirstLevel = "ABCDEFGHIJKLMNOPQR";
                string SecondLevel = "ABCDEFGHIJKLMNOPQRSTUVWX";
                List<string> ret = new List<string>();

                // no argument passed
                if (startingLocator.Length == 0)
                {
                    // An empty startingLocator lists the whole globe: 18 longitude bands by 18
                    // latitude bands make 324 fields, with longitude outermost, so the order is
                    // AA, AB … AR, BA. Level 2 yields 32,400 squares and any other level
                    // 18,662,400 subsquares. A null startingLocator throws on Length and ends in
                    // the catch with an empty list.
                    for (int setLong = -180; setLong < 180; setLong += 20)
                    {
                        for (int setLat = -90; setLat < 90; setLat += 10)
                        {
                            // (setLong + 180) / 20 maps -180..160 to indexes 0..17, so -180 gives
                            // 'A' and 0 gives 'J'; the latitude index works the same way with 90
                            // and 10.
                            string tmpLoc1 = FirstLevel.Substring((setLong + 180) / 20, 1);
                            tmpLoc1 += FirstLevel.Substring((setLat + 90) / 10, 1);
                            if (level == 1)
                                ret.Add(tmpLoc1);
                            else
                                for (int l2 = 0; l2 <= 9; l2++)
                                {
                                    for (int l3 = 0; l3 <= 9; l3++)
                                    {
                                        // A longitude digit followed by a latitude digit gives the
                                        // 100 squares of the field, such as "JN" + "4" + "5".
                                        string tmpLoc2 = tmpLoc1 + l2.ToString() + l3.ToString();
                                        if (level == 2)
                                            ret.Add(tmpLoc2);
                                        else
                                            for (int l4 = 0; l4 < 24; l4++)
                                            {
                                                for (int l5 = 0; l5 < 24; l5++)
                                                {
                                                    // 24 × 24 letter pairs give the 576 subsquares of
                                                    // each square.
                                                    string tmpLoc3 = tmpLoc2 + SecondLevel.Substring(l4, 1) + SecondLevel.Substring(l5, 1);
                                                    ret.Add(tmpLoc3);
                                                }
                                            } // if (level > 2)
                                    } // l3
                                } //l2
                        } // for(setLat)
                    } // for (setLong )
                } // if(startingLocator.Length == 0)
                // A two-character start expands only that field: level 1 returns it alone, level 2
                // its 100 squares, and other levels its 57,600 subsquares. The text is used as
                // given, without trimming, upper-casing or a pattern check.
                if (startingLocator.Length == 2)
                {
                    string tmpLoc1 = startingLocator;

                    if (level == 1)
                        ret.Add(tmpLoc1);
                    else
                        for (int l2 = 0; l2 <= 9; l2++)
                        {
                            for (int l3 = 0; l3 <= 9; l3++)
                            {
                                string tmpLoc2 = tmpLoc1 + l2.ToString() + l3.ToString();
                                if (level == 2)
                                    ret.Add(tmpLoc2);
                                else
                                    for (int l4 = 0; l4 < 24; l4++)
                                    {
                                        for (int l5 = 0; l5 < 24; l5++)
                                        {
                                            string tmpLoc3 = tmpLoc2 + SecondLevel.Substring(l4, 1) + SecondLevel.Substring(l5, 1);
                                            ret.Add(tmpLoc3);
                                        }
                                    } // if (level > 2)
                            } // l3
                        } //l2
                } // if(startingLocator.Length == 2)

                // A four-character start returns itself for level 2 or lower and its 576
                // subsquares otherwise. Any other length, such as 6, matches none of the three
                // branches and returns an empty list.
                if (startingLocator.Length == 4)
                {
                    string tmpLoc3 = startingLocator;
                    if (level <= 2)
                        ret.Add(tmpLoc3);
                    else
                        for (int l4 = 0; l4 < 24; l4++)
                        {
                            for (int l5 = 0; l5 < 24; l5++)
                            {
                                string tmpLoc4 = tmpLoc3 + SecondLevel.Substring(l4, 1) + SecondLevel.Substring(l5, 1);
                                ret.Add(tmpLoc4);
                            }
                        } // if (level > 2)
                }

                return ret;
            }
            catch (Exception e)
            {
                // Errors are logged and an empty list is returned, the same result as a start that
                // produces nothing.
                Common.LogWriter.Write(e);
                return new List<string>();
            }
        }

#endregion GenerateLocators

#region Obtain coordinates for .gpx map

        /// <summary>
        /// Holder of signed decimal degrees, with north and east positive, exposed as public
        /// mutable fields; the parameterless constructor leaves both at 0.
        /// </summary>
        public class LatLong : System.IComparable
        {
            public LatLong() { }
            public LatLong(double lat, double lon) { Lat = lat; Long = lon; }
            public double Lat;
            public double Long;

            public override string ToString()
            {
                // Up to ten decimals in the current culture's number format, with the sign kept
                // and a hemisphere letter appended. 45.5 and 9 give "45.5N 9E", -3.5 gives
                // "-3.5S", and 0 counts as N or E.
                return Lat.ToString("#0.##########") + (Lat >= 0 ? "N" : "S") + " " + Long.ToString("#0.##########") + (Long >= 0 ? "E" : "W");
            }

            /// <summary>
            /// Serves only as an equality test. It returns 0 when both fields are exactly equal and
            /// -1 in every other case, including null or non-LatLong arguments, so it defines no
            /// ordering.
            /// </summary>
            public Int32 CompareTo(Object to)
            {
                if (to is LatLong)
                {
                    if (Lat == ((LatLong)to).Lat && Long == ((LatLong)to).Long)
                        return 0;
                    return -1;
                }
                return -1;
            }

        }

        /// <summary>
        /// Ottieni una stringa che identifica le coordinate associate al worked locator con le coordinate del padding.
        /// </summary>
        /// <param name="locator">Il locator su cui calcolare le coordinate.</param>
        /// <param name="altitude">L'altitudine dei marker che compongono il poligono.</param>
        /// <param name="closePoly">Alcuni programmi non riescono a disegnare in automatico il marker all'interno del poligono ma lo pongono in un angolo (Google earth). Inserendo anche le coordinate del punto iniziale, ha effetto di far disegnare le due poligoni sullo stesso punto.</param>
        public static string LocatorCoordinates(string locator, int altitude, bool closePoly)
        {
            // Null or empty input returns null. Whitespace-only or unmatched text returns an empty
            // string.
            if (string.IsNullOrEmpty(locator)) return null;

            double step;

            string ret = string.Empty;
            LatLong latlong = new LatLong();
            try
            {
                locator = locator.Trim().ToUpper();
                // Each length branch first decodes the cell centre exactly as LocatorToLatLong
                // does. It then emits the cell's four corners as "longitude latitude altitude;"
                // entries, with longitude first.
                if (Regex.IsMatch(locator, "^[A-R][A-R]$"))
                {
                    latlong.Long = (((double)locator[0] - 65.0 + 0.5) * 20.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0 + 0.5) * 10.0) - 90.0;
                    // LatOld and LongOld are used crosswise below: longitude moves by LatOld*2 and
                    // latitude by LongOld/2. Here that is ±10° and ±5°, the full 20°×10° field.
                    // For "JN", centred on 10E 45N, the output starts "0 40 alt;0 50 alt;20 50
                    // alt;20 40 alt;".
                    step = 5;
                    double LatOld = step;
                    double LongOld = step * 2.0;
                    // The quadrant tests only change the corner order. NE, NW and SW list the
                    // corners as SW, NW, NE, SE, while SE lists them as NW, NE, SE, SW. A latitude
                    // or longitude of exactly 0 counts as south or west.
                    if (latlong.Long > 0)
                        if (latlong.Lat > 0) // NE
                        {
                            // ToString without a format uses the current culture, so a comma
                            // decimal separator is replaced with a point in every number.
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            // closePoly repeats the first corner, here the south-west one, so the
                            // ring ends where it began.
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                        else // SE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            // In the SE branch the ring starts at the north-west corner, so that
                            // is the point repeated.
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    else
                        if (latlong.Lat > 0) // NW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";

                        }
                        else // SW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    return ret;
                }

                if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9]$"))
                {
                    // Same centre formula as the four-character branch of LocatorToLatLong.
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0 + 0.5) * 2.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0 + 0.5) * 1.0) - 90.0;
                    step = 1;
                    // Longitude moves by ±0.5*2 = ±1° and latitude by ±1/2 = ±0.5°, which outlines
                    // the 2°×1° square.
                    double LatOld = 0.5;
                    double LongOld = 1.0;
                    if (latlong.Long > 0)
                        if (latlong.Lat > 0) // NE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                        else // SE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    else
                        if (latlong.Lat > 0) // NW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";

                        }
                        else // SW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    return ret;
                }

                if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9][A-X][A-X]$"))
                {
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0) * 2.0) + (((double)locator[4] - 65.0 + 0.5) / 12.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0) * 1.0) + (((double)locator[5] - 65.0 + 0.5) / 24.0) - 90.0;
                    // step is 1/24, so longitude moves by ±(1/48)*2 = ±1/24° and latitude by
                    // ±(1/24)/2 = ±1/48°, the 1/12° by 1/24° subsquare. "JN45AA" spans 8 to 8.0833
                    // east and 45 to 45.0417 north.
                    step = (1.0 / (12.0)) / 2.0;
                    double LatOld = (step) / 2.0;
                    double LongOld = step;
                    if (latlong.Long > 0)
                        if (latlong.Lat > 0) // NE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                        else // SE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    else
                        if (latlong.Lat > 0) // NW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";

                        }
                        else // SW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    return ret;
                }

                if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9][A-X][A-X][0-9][0-9]$"))
                {
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0) * 2.0) + (((double)locator[4] - 65.0) / 12.0) + (((double)locator[6] - 48.0 + 0.5) / 120.0) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0) * 1.0) + (((double)locator[5] - 65.0) / 24.0) + (((double)locator[7] - 48.0 + 0.5) / 240.0) - 90.0;
                    // step is 1/240, giving ±1/240° of longitude and ±1/480° of latitude, the
                    // 1/120° by 1/240° extended cell.
                    step = (1.0 / (12.0 * 10.0)) / 2.0;
                    double LatOld = (step) / 2.0;
                    double LongOld = step;
                    if (latlong.Long > 0)
                        if (latlong.Lat > 0) // NE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                        else // SE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    else
                        if (latlong.Lat > 0) // NW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";

                        }
                        else // SW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    return ret;
                }

                if (Regex.IsMatch(locator, "^[A-R][A-R][0-9][0-9][A-X][A-X][0-9][0-9][A-X][A-X]$"))
                {
                    latlong.Long = (((double)locator[0] - 65.0) * 20.0) + (((double)locator[2] - 48.0) * 2.0) + (((double)locator[4] - 65.0) / 12.0) + (((double)locator[6] - 48.0) / 120.0) + (((((double)locator[8] - 65.0 + 0.5) / 120.0) / 24.0)) - 180.0;
                    latlong.Lat = (((double)locator[1] - 65.0) * 10.0) + (((double)locator[3] - 48.0) * 1.0) + (((double)locator[5] - 65.0) / 24.0) + (((double)locator[7] - 48.0) / 240.0) + (((((double)locator[9] - 65.0 + 0.5) / 240.0) / 24.0)) - 90.0;
                    // step is 1/5760, giving ±1/5760° of longitude and ±1/11520° of latitude, the
                    // 1/2880° by 1/5760° cell of the ten-character form.
                    step = ((1.0 / (120.0)) / 24.0) / 2.0;
                    double LatOld = (step) / 2.0;
                    double LongOld = step;
                    if (latlong.Long > 0)
                        if (latlong.Lat > 0) // NE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                        else // SE
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    else
                        if (latlong.Lat > 0) // NW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";

                        }
                        else // SW
                        {
                            ret =
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat + (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";" +
                            (latlong.Long + (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - (LongOld / 2)).ToString().Replace(',', '.') + " " + altitude + ";";
                            if (closePoly) ret = ret + (latlong.Long - (LatOld * 2.0)).ToString().Replace(',', '.') + " " + (latlong.Lat - LongOld / 2).ToString().Replace(',', '.') + " " + altitude + ";";
                        }
                    return ret;
                }

                // Text matching none of the five patterns ends here. The debug-mode
                // FormatException is thrown inside the try, so the catch turns it into the same
                // empty string.
                if (Storage.Storage.DebugMode) throw new FormatException("Valore locator non valido: " + locator);
                latlong.Lat = 0;
                latlong.Long = 0;
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

#endregion Obtain coordinates for .gpx map

    }
}
