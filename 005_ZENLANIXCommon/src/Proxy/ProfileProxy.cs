/*
 * Searches user profiles by posting a filter to /core/searchprofiles, then turns the XML reply
 * into UserProfile objects.
 */
using System;
using System.Collections.Generic;
using ZENLANIX.Common.Data;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Proxy
{
    public class ProfileProxy
    {
        #region GET_USER_PROFILES

        static readonly string GET_PROFILES_END_POINT = "/core/searchprofiles";
        public static IEnumerable<UserProfile> GetUserProfiles(string filter)
        {
            var settingsDrive = SettingsDrive.Instance;
            // The base URL comes from the SettingsDrive settings rather than HttpProxy.StaticUrl.
            // The stored cookie string is passed along, so the shared cookies are used only when
            // that string is empty.
            string url = settingsDrive.Setting.ServerUrl;
            string requestUrl = string.Format("{0}{1}", url, GET_PROFILES_END_POINT);
            var parameters = new NameValueCollection {
                                                        { "filter", filter }
                                                    };
            string responseXml;
            // The success flag is ignored. On failure responseXml is "", which fails to parse and
            // so yields an empty list.
            HttpProxy.HttpPost(requestUrl, parameters, settingsDrive.Setting.CookieString, out responseXml);
            return XmlResponseToUserProfileList(responseXml);
        }

        static IEnumerable<UserProfile> XmlResponseToUserProfileList(string apiResponse)
        {
            IEnumerable<UserProfile> userProfiles = new List<UserProfile>();

            try
            {
                var document = XDocument.Parse(apiResponse);
                // Each profile child of the root becomes one UserProfile. If any expected child
                // element is missing, a NullReferenceException is thrown and caught, and the
                // method returns an empty list, so one bad profile drops them all.
                userProfiles =
                     (from profileElement in document.Root.Elements("profile")
                     select new UserProfile
                     {
                         UserId = profileElement.Element("userid").Value,
                         UserName = profileElement.Element("username").Value,
                         EmailId = profileElement.Element("emailid").Value,
                         DisplayName = profileElement.Element("displayname").Value,
                         SizeLimit = profileElement.Element("sizelimit").Value,
                         HasProfileImage = profileElement.Element("hasprofileimage").Value
                     }).ToList();
            }
            catch (Exception)
            {
                Logger.LogError(LogCode.XmlResponse, string.Format("Invalid xml response: {0}", apiResponse));
            }

            return userProfiles;
        }

        #endregion GET_USER_PROFILES
    }
}
