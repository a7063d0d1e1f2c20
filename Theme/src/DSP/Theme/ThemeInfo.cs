using System.Windows;

// The default styles of the controls that need a template (ChildWindow, BaseView) are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
