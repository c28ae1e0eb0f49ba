/*
 * Supplies localized strings and images from a resource set in a separately loaded assembly,
 * through one lazily created, process-wide instance. Lookups start in en-US; SetCulture switches
 * the culture for every later lookup by all callers, since the instance is shared.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace ZENLANIX.Common
{
    public sealed class Translator
    {
        static volatile Translator instance;
        static Object syncRoot = new Object();
        CultureInfo ci;
        ResourceManager rm;
        /// <summary>
        /// Holds the name last passed to SetCulture; it stays null until SetCulture is called, even
        /// though lookups already use en-US.
        /// </summary>
        string culture;

        Translator()
        {
            // Loading default language
            ci = new System.Globalization.CultureInfo("en-US");
            // Create a new ResourceManager to retrieve resources readed from resources files.
            var assembly = Assembly.Load("FC.Common");
            // The base name must match the embedded resource's full name, otherwise lookups throw
            // MissingManifestResourceException.
            rm = new System.Resources.ResourceManager("FC.Common.Translation.Translation", assembly);
        }

        public static ZENLANIX.Common.Translator Translate
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new Translator();
                        }
                    }
                }

                return instance;
            }
        }

        public string GetString(string value)
        {
            string result = rm.GetString(value, ci);
            // When no resource exists in the culture or its fallbacks, the key itself is returned,
            // so untranslated text shows the key instead of null.
            if (result != null)
            {
                return result;
            }
            return value;

        }
        public System.Drawing.Image GetImage(string imageName)
        {
            // A missing image name returns null.
            return (System.Drawing.Image)rm.GetObject(imageName, ci);
        }

        public void SetCulture(string cultureName)
        {
            // An unknown culture name throws CultureNotFoundException before either field changes,
            // so the culture and its stored name stay in step.
            ci = new System.Globalization.CultureInfo(cultureName);
            culture = cultureName;
        }

        public string GetCulture()
        {
            return culture;
        }
    }
}
