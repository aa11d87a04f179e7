/*
 * Implements a serializable plugin that a host attaches by setting Host, which also registers the
 * plugin with that host. Name starts as BeldaLio and can be changed.
 */
namespace BeldaLio
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Windows.Forms;
    
    [Serializable]
    public class ANPlugin : PlugIn.IPlugin
    {
        private string m_strName;
        private PlugIn.IPluginHost m_Host;
        
        public ANPlugin()
        {
            m_strName = "BeldaLio";
        }
        
        /// <summary>
        /// Adds both operands plus five, so Add(2, 3) returns 10.
        /// </summary>
        public int Add(int a, int b)
        {
            return (a + b) + 5;
        }
        
        public void Show(string csSkinName, string csFileName, Hashtable cFields, DataSet cTablesFields)
        {
            // Turns on DevExpress skinning for forms and Windows visual styles for the
            // application.
            DevExpress.Skins.SkinManager.EnableFormSkins();
            System.Windows.Forms.Application.EnableVisualStyles();
        }
        
        #region IPlugIn Members
        
        public string Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
            }
        }
        
        public PlugIn.IPluginHost Host
        {
            get
            {
                return m_Host;
            }
            set
            {
                m_Host = value;
                // Runs on every assignment, so each set of Host registers this plugin again.
                this.m_Host.Register(this);
            }
        }
        #endregion
    }
}
