/*
 * Checks in the background whether an XML file offers a newer version than the running program.
 * The constructor wires a BackgroundWorker, RunUpdateCheck starts it, DoWork runs DoUpdateCheck,
 * and on completion OnUpdate is raised with the result. DoUpdateCheck stops early when a DNS
 * lookup fails; otherwise it reads the entry assembly's version, reads the attributes of the
 * Update element, compares the two versions and fills the public g_s fields. Those fields are
 * written on the worker thread, so read them once OnUpdate has fired.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Globalization;

namespace EvroLor.Common
{
    public class UpdateChecker
    {

        private System.ComponentModel.BackgroundWorker bgUpdate = null;

        public delegate void UpdateHandler(bool update);
        public event UpdateHandler OnUpdate = null;

        public string g_sUpdateVersion = null;
        public string g_sUpdateInfo = null;
        public string g_sUpdateLink = null;

        private string productversion = null;
        private string updateversion = null;
        private string updateinfo_de = null;
        private string updateinfo_en = null;
        private string updatelink = null;

        private Boolean bUpdate = false;

        private string updatefile = null;

        /// <summary>
        /// serverfile goes straight to XmlTextReader, so it can be a file path or a URL, and
        /// nothing is read until a check runs.
        /// </summary>
        public UpdateChecker(string serverfile)
        {
            this.updatefile = serverfile;
            bgUpdate = new System.ComponentModel.BackgroundWorker();
            bgUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(bgUpdate_DoWork);
            bgUpdate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgUpdate_RunWorkerCompleted);
        }

        /// <summary>
        /// BackgroundWorker allows one run at a time, so calling this again before the previous
        /// check has completed throws InvalidOperationException.
        /// </summary>
        public void RunUpdateCheck()
        {

            bgUpdate.RunWorkerAsync();

        }

        void bgUpdate_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            // Updates laden
            DoUpdateCheck();


        }

        private void DoUpdateCheck() 
        {

            // When the lookup fails nothing below runs and bUpdate keeps its previous value, which
            // is false on a first run, yet OnUpdate still fires with that value.
            if (!CheckConnection())
                return;

            GetLocalVersion();
            GetServerVersion();
            
            //  Versionen vergleichen
            bUpdate = CompareVersions();

            g_sUpdateVersion = updateversion;

            // A UI culture with LCID 1031 gets the updateinfo_de text, and every other culture
            // gets updateinfo_en.
            if (CultureInfo.CurrentUICulture.LCID == 1031)
            {
                g_sUpdateInfo = updateinfo_de;
            }
            else
            {
                g_sUpdateInfo = updateinfo_en;
            }

            g_sUpdateLink = updatelink;
        }

        /// <summary>
        /// This runs after DoWork ends even if DoWork threw. The error in e is not checked, so a
        /// failed check still reports the current bUpdate.
        /// </summary>
        void bgUpdate_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            this.UpdateCheckCompleted();

        }

        protected void UpdateCheckCompleted()
        {
 
            if (OnUpdate != null)
            {
                OnUpdate(bUpdate);
            }
        }

        private void GetLocalVersion()
        {

            productversion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            
        }

        private void GetServerVersion()
        {
            // load the VersionInfo file from server

            try
            {

                using XmlTextReader xmlreader = new XmlTextReader(updatefile);
                xmlreader.DtdProcessing = DtdProcessing.Ignore;

                while (xmlreader.Read())
                {
                    if (xmlreader.NodeType == XmlNodeType.Element)
                    {
                        // The element name is matched case-sensitively and the attribute names
                        // case-insensitively. If several Update elements exist, the later ones
                        // overwrite the earlier values.
                        if (xmlreader.Name == "Update")
                        {
                            // get number of attributes in element
                            int attrcnt = xmlreader.AttributeCount;

                            // for loop through all attributes
                            for (int iattr = 0; iattr < attrcnt; iattr++)
                            {
                                // get node [= attribute] at index
                                xmlreader.MoveToAttribute(iattr);

                                // get Document Version
                                if (xmlreader.Name.ToLower() == "updateversion")
                                    updateversion = xmlreader.ReadContentAsString();

                                // get Link to Document
                                if (xmlreader.Name.ToLower() == "updatelink")
                                    updatelink = xmlreader.ReadContentAsString();

                                // get Update Informations
                                if (xmlreader.Name.ToLower() == "updateinfo_de")
                                    updateinfo_de = xmlreader.ReadContentAsString();

                                if (xmlreader.Name.ToLower() == "updateinfo_en")
                                    updateinfo_en = xmlreader.ReadContentAsString();

                            }
                        }
                    }
                }

                // The using declaration also disposes the reader when the try block is left.
                // Errors while opening or reading are caught, and any field not read yet keeps its
                // value.
                xmlreader.Close();

            }
            catch (Exception ex)
            {
            }

        }

        public Boolean CompareVersions()
        {
            // A missing local or server version, or a server version that is no version number,
            // counts as no update.
            if (productversion == null || updateversion == null)
                return false;
            else
            {

                bool bresult = false;

                Version v1 = new Version(productversion);
                Version v2;

                if (Version.TryParse(updateversion, out v2) && v2 > v1)
                {
                    bresult = true;
                }

                return bresult;
            }
        }

        private bool CheckConnection()
        {

            try
            {

                // Only checks that the host name resolves, without opening a connection, and any
                // exception counts as offline.
                Dns.GetHostEntry("www.evrolor.example");
                return true;
   
            }
            catch
            {
                return false;
            }

        }

    }
}
