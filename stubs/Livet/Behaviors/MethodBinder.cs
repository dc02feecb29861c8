// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System.Linq;

namespace Livet.Behaviors
{
    /// <summary>
    /// Calls a target's public method without parameters by its name.
    /// </summary>
    public class MethodBinder
    {
        public void Invoke(object targetObject, string methodName)
        {
            targetObject.GetType().GetMethod(methodName, new System.Type[0]).Invoke(targetObject, null);
        }
    }

    /// <summary>
    /// Calls a target's public method of one parameter by its name.
    /// </summary>
    public class MethodBinderWithArgument
    {
        public void Invoke(object targetObject, string methodName, object argument)
        {
            targetObject.GetType().GetMethods()
                .First(m => m.Name == methodName && m.GetParameters().Length == 1)
                .Invoke(targetObject, new[] { argument });
        }
    }
}
