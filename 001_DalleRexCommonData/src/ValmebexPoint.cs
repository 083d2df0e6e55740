/*
 * Holds a map coordinate plus a screen position, and moves it to and from the Coordinates section
 * of an XML document through PWObject helpers. OnSave and OnLoad both use the LanguageConversion
 * number format, so a saved point reads back the same. ToProperties and ToString use the current
 * culture instead.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DalleRex.CommonLib;

namespace DalleRex.CommonData
{
    [Serializable]
    public class ValmebexPoint
    {
        /// <summary>
        /// Public and mutable, so changing it moves where both OnLoad and OnSave look.
        /// </summary>
        public static string M_ConfigSectionName = "Coordinates";

        static string M_LatitudeKey = "latitude";
        static string M_LongitudeKey = "longitude";
        static string M_ScreenLocationX = "x_screen";
        static string M_ScreenLocationY = "y_screen";

        // no cordinate. if a value is M_NoCordinate, an object has no cordinate values.
        public static double M_NoCordinate = -1;

        public double m_latitude = 0;
        public double m_longitude = 0;

        public int m_screenX = 0;
        public int m_screenY = 0;

        /// <summary>
        /// A default instance means no coordinates; the parameterised constructor applies no such
        /// marker.
        /// </summary>
        public ValmebexPoint()
        {
            m_latitude = M_NoCordinate;
            m_longitude = M_NoCordinate;
            m_screenX = 0;
            m_screenY = 0;
        }

        public ValmebexPoint(double latitude, double longitude, int screenX, int screenY)
        {
            this.m_latitude = latitude;
            this.m_longitude = longitude;
            this.m_screenX = screenX;
            this.m_screenY = screenY;
        }

        /// <summary>
        /// Returns null when the section yields no properties. Latitude and longitude are required:
        /// a missing key throws KeyNotFoundException, and bad text throws from Double.Parse. Only a
        /// missing screen key is defaulted to 0; a present but malformed value still throws.
        /// </summary>
        public static ValmebexPoint OnLoad(XmlDocument xmlDocument)
        {
            ValmebexPoint ret = null;

            Dictionary<string, string> properties = PWObject.LoadProperties(xmlDocument, M_ConfigSectionName, true);

            if (properties != null)
            {
                ret = new ValmebexPoint();

                ret.m_latitude = Double.Parse(properties[M_LatitudeKey], new LanguageConversion().NumberFormat);
                ret.m_longitude = Double.Parse(properties[M_LongitudeKey], new LanguageConversion().NumberFormat);
                try
                {
                    ret.m_screenX = int.Parse(properties[M_ScreenLocationX], new LanguageConversion().NumberFormat);
                }
                catch (KeyNotFoundException)
                {// there is no value of the M_ScreenLocationX. just skip this part.
                    ret.m_screenX = 0;
                }
                try
                {
                    ret.m_screenY = int.Parse(properties[M_ScreenLocationY], new LanguageConversion().NumberFormat);
                }
                catch (KeyNotFoundException)
                {// there is no value of the M_ScreenLocationY. just skip this part.
                    ret.m_screenY = 0;
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes all four keys, so a later OnLoad finds the screen keys too.
        /// </summary>
        public void OnSave(XmlDocument xmlDocument)
        {
            Dictionary<String, String> properties = new Dictionary<string, string>();
            properties[M_LatitudeKey] = m_latitude.ToString(new LanguageConversion().NumberFormat);
            properties[M_LongitudeKey] = m_longitude.ToString(new LanguageConversion().NumberFormat);
            properties[M_ScreenLocationX] = m_screenX.ToString(new LanguageConversion().NumberFormat);
            properties[M_ScreenLocationY] = m_screenY.ToString(new LanguageConversion().NumberFormat);

            PWObject.SaveSiteProperties(xmlDocument, properties, M_ConfigSectionName, true);
        }

        /// <summary>
        /// Uses the current culture's format, so under a culture with a comma decimal separator
        /// 51.5 becomes "51,5", unlike the OnSave text.
        /// </summary>
        public Dictionary<string, string> ToProperties()
        {
            return new Dictionary<string, string>
            {
                {M_LatitudeKey, m_latitude.ToString()},
                {M_LongitudeKey, m_longitude.ToString()},
                {M_ScreenLocationX, m_screenX.ToString()},
                {M_ScreenLocationY, m_screenY.ToString()}
            };
        }

        /// <summary>
        /// Rounds to six decimals with Math.Round's default to-even rule. For example, latitude
        /// 51.12345678 and longitude -0.5 show as "(51.123457,-0.5)" under a culture that uses a
        /// dot.
        /// </summary>
        public override String ToString()
        {
            return "(" + Math.Round(m_latitude, 6) + "," + Math.Round(m_longitude, 6) + ")";
        }
    }
}
