using System;

namespace GalvoTra.Common
{
    /// <summary>
    /// Sun position for the grey line map (low-precision solar theory, good to about a minute of
    /// arc): Julian date, Greenwich mean sidereal time and the sun's coordinates.
    /// </summary>
    public static class Astro
    {
        /// <summary>
        /// Julian date of a UTC time.
        /// </summary>
        public static double jtime(DateTime utc)
        {
            return utc.ToOADate() + 2415018.5;
        }

        /// <summary>
        /// Greenwich mean sidereal time in hours (0..24) at a Julian date.
        /// </summary>
        public static double gmst(double jd)
        {
            double t = ((Math.Floor(jd + 0.5) - 0.5) - 2451545.0) / 36525.0;
            double theta0 = 6.697374558 + t * (2400.051336 + t * 2.5862e-5);
            double dayFraction = (jd + 0.5) - Math.Floor(jd + 0.5);
            theta0 += dayFraction * 24.0 * 1.002737909;
            return theta0 - 24.0 * Math.Floor(theta0 / 24.0);
        }

        /// <summary>
        /// Right ascension and declination (degrees), radius vector (AU) and true longitude
        /// (degrees) of the sun at a Julian date; apparent adds nutation and aberration.
        /// </summary>
        public static void sunpos(double jd, bool apparent, out double ra, out double dec, out double rv, out double slong)
        {
            double t = (jd - 2415020.0) / 36525.0;
            double t2 = t * t;
            double l = Functions.fixangle(279.69668 + 36000.76892 * t + 0.0003025 * t2);
            double m = Functions.fixangle(358.47583 + 35999.04975 * t - 0.000150 * t2 - 0.0000033 * t2 * t);
            double e = 0.01675104 - 0.0000418 * t - 0.000000126 * t2;

            double ea = Kepler(m, e);
            double v = Functions.fixangle(2 * Functions.rtd(Math.Atan(Math.Sqrt((1 + e) / (1 - e)) * Math.Tan(ea / 2))));
            double theta = l + v - m;
            double eps = 23.452294 - 0.0130125 * t - 0.00000164 * t2 + 0.000000503 * t2 * t;
            if (apparent)
            {
                double omega = Functions.fixangle(259.18 - 1934.142 * t);
                theta = theta - 0.00569 - 0.00479 * Math.Sin(Functions.dtr(omega));
                eps += 0.00256 * Math.Cos(Functions.dtr(omega));
            }

            slong = theta;
            rv = 1.0000002 * (1 - e * e) / (1 + e * Math.Cos(Functions.dtr(v)));
            ra = Functions.fixangle(Functions.rtd(Math.Atan2(Math.Cos(Functions.dtr(eps)) * Math.Sin(Functions.dtr(theta)), Math.Cos(Functions.dtr(theta)))));
            dec = Functions.rtd(Math.Asin(Math.Sin(Functions.dtr(eps)) * Math.Sin(Functions.dtr(theta))));
        }

        /// <summary>
        /// Eccentric anomaly (radians) for a mean anomaly in degrees.
        /// </summary>
        private static double Kepler(double meanAnomaly, double eccentricity)
        {
            double m = Functions.dtr(meanAnomaly);
            double e = m;
            double delta;
            do
            {
                delta = e - eccentricity * Math.Sin(e) - m;
                e -= delta / (1 - eccentricity * Math.Cos(e));
            }
            while (Math.Abs(delta) > 1e-6);
            return e;
        }
    }
}
