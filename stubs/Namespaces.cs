// Stand-in for the namespaces of outside plugins that the game names only in `using` lines; a namespace exists
// for a referencing project only when it holds a type, so each holds an empty marker.
namespace com.ootii.Cameras
{
	public static class Marker { }
}

namespace ForceEngine.JSON2
{
	public static class Marker { }
}

namespace ExtraTypeList
{
	public static class Marker { }
}

namespace SA.Android.Notifications
{
	public static class Marker { }
}
