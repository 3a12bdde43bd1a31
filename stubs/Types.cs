// Stand-ins for outside types that src/VehicleManager.cs and CameraManager.cs name
// but never call: the mobile ad service (GoogleMobileAds.Api), the MIConvexHull triangulation cell
// and the Enviro sky package.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdSize
    {
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}

namespace MIConvexHull
{
    public abstract class TriangulationCell<TVertex, TCell>
    {
    }
}

// CameraManager names this namespace and uses nothing of it; the class only lets it exist.
namespace Enviro
{
    public class EnviroSky
    {
    }
}
