// Stands in for the SimpleMvvmToolkit.ModelExtensions and SimpleMvvmToolkit.ModelGen namespaces
// (MainViewModels.SaveFile.cs, AEC.cs and ChanAFC.cs import them). Only the property-name helper that
// ModelBase uses is here; ModelGen holds nothing the callers use.
using System.Linq.Expressions;

namespace SimpleMvvmToolkit.ModelExtensions
{
    internal static class ExpressionExtensions
    {
        // m => m.Prop gives "Prop".
        internal static string PropertyName(this LambdaExpression property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}

namespace SimpleMvvmToolkit.ModelGen
{
    internal static class Namespace
    {
    }
}
