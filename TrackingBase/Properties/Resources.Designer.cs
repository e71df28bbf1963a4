namespace ValdaBex.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ValdaBex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string WebServiceUrlStart {
            get {
                return ResourceManager.GetString("WebServiceUrlStart");
            }
        }
        
        internal static string NotifyUser_PasswordInvalid_Invalid {
            get {
                return ResourceManager.GetString("NotifyUser_PasswordInvalid_Invalid");
            }
        }
        
        internal static string NotifyUser_PasswordInvalid_AccountInactive {
            get {
                return ResourceManager.GetString("NotifyUser_PasswordInvalid_AccountInactive");
            }
        }
        
        internal static string NotifyUser_PasswordInvalid_Unknown {
            get {
                return ResourceManager.GetString("NotifyUser_PasswordInvalid_Unknown");
            }
        }
        
        internal static string NotifyUser_PasswordInvalid_Caption {
            get {
                return ResourceManager.GetString("NotifyUser_PasswordInvalid_Caption");
            }
        }
    }
}
