// Stands in for the Xceed WPF Toolkit: its XML namespace, which the XAML uses beside the clr-namespace form.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
