/*
 * Holds account, upload, sharing and proxy settings as strings and turns them into XML in two
 * ways. One way is XmlSerializer, guided by the XmlElement and XmlIgnore attributes; the other is
 * toXML, which builds the element layout by hand. The message note is stored once as plain text
 * and exposed three ways: raw, as a CDATA node for serialization, and reformatted for email
 * bodies. On/off options such as IgnoreSSLErrors are kept as strings, with "0" as the default,
 * rather than as booleans.
 */
using System;
using System.Security;
using System.Xml.Serialization;
using System.Xml;

namespace ZENLANIX.Office.Common
{
    [Serializable()]
    public class Settings
    {
        private string m_Username;
        private string m_Password;
        private string m_Domain;
        private string m_UploadPath;
        private string m_CookieString;
        private string m_ShareMethod;
        private string m_MessageNote;
        private string m_ProxyServer;
        private string m_ProxyUsername;
        private string m_ProxyPassword;
        private string m_ProxyPort;
        private string m_ProxySupport;
        private string m_InsertionPoint;
        private string m_IgnoreSSLErrors;

        /// <summary>
        /// Every backed field starts non-null, so the getters return "" rather than null until a
        /// caller assigns null. Only ShareMethod ("link"), InsertionPoint ("end") and
        /// IgnoreSSLErrors ("0") get non-empty defaults. AutoUpload and AutoUploadSize are not set
        /// here and start null.
        /// </summary>
        public Settings()
        {
            m_Username = "";
            m_Password = "";
            m_Domain = "";
            m_UploadPath = "";
            m_CookieString = "";
            m_ShareMethod = "link";
            m_MessageNote = "";
            m_ProxyServer = "";
            m_ProxyUsername = "";
            m_ProxyPassword = "";
            m_ProxyPort = "";
            m_ProxySupport = "";
            m_InsertionPoint = "end";
            m_IgnoreSSLErrors = "0";
              
        }

        [XmlElement("Username")]
        public string Username
        {
            get
            {
                return m_Username;
            }
            set
            {
                m_Username = value;
            }
        }

        [XmlElement("Password")]
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        [XmlElement("Domain")]
        public string Domain
        {
            get
            {
                return m_Domain;
            }
            set
            {
                m_Domain = value;
            }
        }

        [XmlElement("UploadPath")]
        public string UploadPath
        {
            get
            {
                return m_UploadPath;
            }
            set
            {
                m_UploadPath = value;
            }
        }

        [XmlElement("CookieString")]
        public string CookieString
        {
            get
            {
                return m_CookieString;
            }
            set
            {
                m_CookieString = value;
            }
        }
        [XmlElement("ShareMethod")]
        public string ShareMethod
        {
            get
            {
                return m_ShareMethod;
            }
            set
            {
                m_ShareMethod = value;
            }
        }

        /// <summary>
        /// Excluded from XmlSerializer so the note is written once, through MessageNoteCDATA, under
        /// the MessageNote element name.
        /// </summary>
        [XmlIgnore()]
        public string MessageNote
        {
            get
            {
                return m_MessageNote;
            }
            set
            {
                m_MessageNote = value;
            }
        }

        /// <summary>
        /// Lets XmlSerializer write and read the note as a CDATA section, so characters like &lt;
        /// and &amp; pass through without entity escaping. The getter builds a fresh node from a
        /// throwaway XmlDocument on each call, and the setter keeps only the node's text.
        /// </summary>
        [XmlElement("MessageNote")]
        public System.Xml.XmlCDataSection MessageNoteCDATA
        {
            get
            {
                return new XmlDocument().CreateCDataSection(m_MessageNote);
            }
            set
            {
                m_MessageNote = value.Value;
            }
        }

        /// <summary>
        /// Read-only form of the note for appending to an email body. An empty note stays empty;
        /// otherwise two line breaks are put in front and each "|||" becomes a line break, so
        /// "Hi|||Bye" yields break, break, "Hi", break, "Bye".
        /// </summary>
        [XmlIgnore()]
        public string MessageNoteOnEmail
        {
            get
            {
                if (m_MessageNote == "")
                {
                    return "";
                }
                return Environment.NewLine + Environment.NewLine + m_MessageNote.Replace("|||", Environment.NewLine);
            }            
        }

        [XmlElement("ProxyServer")]
        public string ProxyServer
        {
            get
            {
                return m_ProxyServer;
            }
            set
            {
                m_ProxyServer = value;
            }
        }

        [XmlElement("ProxyUsername")]
        public string ProxyUsername
        {
            get
            {
                return m_ProxyUsername;
            }
            set
            {
                m_ProxyUsername = value;
            }
        }

        [XmlElement("ProxyPassword")]
        public string ProxyPassword
        {
            get
            {
                return m_ProxyPassword;
            }
            set
            {
                m_ProxyPassword = value;
            }
        }
        
        [XmlElement("ProxyPort")]
        public string ProxyPort
        {
            get
            {
                return m_ProxyPort;
            }
            set
            {
                m_ProxyPort = value;
            }
        }

        [XmlElement("ProxySupport")]
        public string ProxySupport
        {
            get
            {
                return m_ProxySupport;
            }
            set
            {
                m_ProxySupport = value;
            }
        }

        [XmlElement("InsertionPoint")]
        public string InsertionPoint
        {
            get
            {
                return m_InsertionPoint;
            }
            set
            {
                m_InsertionPoint = value;
            }
        }

        /// <summary>
        /// Auto-properties with no backing field or default value, so they are null on a new
        /// instance until a setter or the serializer fills them.
        /// </summary>
        [XmlElement("AutoUpload")]
        public string AutoUpload
        {
            get;
            set;
        }

        [XmlElement("AutoUploadSize")]
        public string AutoUploadSize
        {
            get;
            set;
        }

        [XmlElement("IgnoreSSLErrors")]
        public string IgnoreSSLErrors
        {
            get
            {
                return m_IgnoreSSLErrors;
            }
            set
            {
                m_IgnoreSSLErrors = value;
            }
        }

        /// <summary>
        /// Builds the settings XML by string concatenation in a fixed element order, passing each
        /// text value through SecurityElement.Escape so &amp;, &lt;, &gt;, quotes and apostrophes
        /// become entities. The note is wrapped in CDATA instead, and any "]]&gt;" inside it is
        /// split into "]]]]&gt;&lt;![CDATA[&gt;" so the section does not end early. For example, a
        /// note "a]]&gt;b" is written as &lt;![CDATA[a]]]]&gt;&lt;![CDATA[&gt;b]]&gt;, which a
        /// parser reads back as a]]&gt;b. Because the element list is written out by hand, a new
        /// property appears in this output only when a line is added here.
        /// </summary>
        public String toXML()
        {
            String strXML = "<Settings>" +
                "<Username>" + SecurityElement.Escape(this.Username) + "</Username>" +
                "<Password>" + SecurityElement.Escape(this.Password) + "</Password>" +
                "<Domain>" + SecurityElement.Escape(this.Domain) + "</Domain>" +
                "<UploadPath>" + SecurityElement.Escape(this.UploadPath) + "</UploadPath>" +
                "<CookieString>" + SecurityElement.Escape(this.CookieString) + "</CookieString>" +
                "<ShareMethod>" + SecurityElement.Escape(this.ShareMethod) + "</ShareMethod>" +
                "<MessageNote><![CDATA[" + this.MessageNote.Replace("]]>", "]]]]><![CDATA[>") + "]]></MessageNote>" +
                "<ProxyServer>" + SecurityElement.Escape(this.ProxyServer) + "</ProxyServer>" +
                "<ProxyUsername>" + SecurityElement.Escape(this.ProxyUsername) + "</ProxyUsername>" +
                "<ProxyPassword>" + SecurityElement.Escape(this.ProxyPassword) + "</ProxyPassword>" +
                "<ProxyPort>" + SecurityElement.Escape(this.ProxyPort) + "</ProxyPort>" +
                "<ProxySupport>" + SecurityElement.Escape(this.ProxySupport) + "</ProxySupport>" +
                "<InsertionPoint>" + SecurityElement.Escape(this.InsertionPoint) + "</InsertionPoint>" +
                "<IgnoreSSLErrors>" + SecurityElement.Escape(this.IgnoreSSLErrors) + "</IgnoreSSLErrors>" +
                "</Settings>";

            return strXML;
        }

    }
}
