/*
 * Wraps an observable list of designer templates, created empty in the constructor so it is never
 * null after construction.
 */
using System.Collections.ObjectModel;
using DSP.Protocol;

namespace DSP.Models
{
    public class TemplateJson
    {
        public ObservableCollection<DesignerTemplate> ListTemplate;

        public TemplateJson()
        {
            this.ListTemplate = new ObservableCollection<DesignerTemplate>();
        }
    }
}
