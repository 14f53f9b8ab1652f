/*
 * Exposes the generated Android resource constants under this project's namespace.
 */
namespace CritterFolio.Android;

public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant
{
}
