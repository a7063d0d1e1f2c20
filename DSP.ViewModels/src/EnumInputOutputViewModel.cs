using System.Windows;

namespace DSP.ViewModels
{
}
