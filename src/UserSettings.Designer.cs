[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.8.0.0")]
internal sealed class UserSettings : global::System.Configuration.ApplicationSettingsBase {
    
    public static UserSettings Default {
        get {
            return defaultInstance;
        }
    }
    
    public UserSettings() {
    }

    private static UserSettings defaultInstance = ((UserSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new UserSettings())));
}
