namespace RalleRix.License.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RalleRix.License.Resources.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string lblAccessKO
        {
            get
            {
                return ResourceManager.GetString("lblAccessKO", resourceCulture);
            }
        }

        internal static string lblAccessOK
        {
            get
            {
                return ResourceManager.GetString("lblAccessOK", resourceCulture);
            }
        }

        internal static string lblVerifyLicense
        {
            get
            {
                return ResourceManager.GetString("lblVerifyLicense", resourceCulture);
            }
        }

        internal static string lblWarning
        {
            get
            {
                return ResourceManager.GetString("lblWarning", resourceCulture);
            }
        }

        internal static string msgCustomerKO
        {
            get
            {
                return ResourceManager.GetString("msgCustomerKO", resourceCulture);
            }
        }

        internal static string msgInvalidProgramParameter
        {
            get
            {
                return ResourceManager.GetString("msgInvalidProgramParameter", resourceCulture);
            }
        }

        internal static string msgLicenseExpired
        {
            get
            {
                return ResourceManager.GetString("msgLicenseExpired", resourceCulture);
            }
        }

        internal static string msgLicenseKO
        {
            get
            {
                return ResourceManager.GetString("msgLicenseKO", resourceCulture);
            }
        }

        internal static string msgLicenseOk
        {
            get
            {
                return ResourceManager.GetString("msgLicenseOk", resourceCulture);
            }
        }

        internal static string msgLoginKO
        {
            get
            {
                return ResourceManager.GetString("msgLoginKO", resourceCulture);
            }
        }

        internal static string msgNoInternet
        {
            get
            {
                return ResourceManager.GetString("msgNoInternet", resourceCulture);
            }
        }

        internal static string msgNoLicenseForYou
        {
            get
            {
                return ResourceManager.GetString("msgNoLicenseForYou", resourceCulture);
            }
        }

        internal static string msgSerialKO
        {
            get
            {
                return ResourceManager.GetString("msgSerialKO", resourceCulture);
            }
        }

        internal static string msgValidateLoginform
        {
            get
            {
                return ResourceManager.GetString("msgValidateLoginform", resourceCulture);
            }
        }
    }
}
