// Stand-ins for Asset Store plug-ins the game's scripts use: screen effects and renderers that are
// not rebuilt here, plain Behaviours (Aura2API volumetric lighting, Tiny trails, Camera Filter Pack
// blurs, the Brivivik menu controller, the PS mesh renderer updater of an effects pack).
using UnityEngine;

namespace Aura2API
{
    public class AuraCamera : Behaviour { }
}

namespace Tiny
{
    public class Trail : Behaviour { }
}

namespace BrivivikMenuController
{
    public class GameMenuController : MonoBehaviour { }
}

public class PSMeshRendererUpdater : MonoBehaviour { }

public class CameraFilterPack_Blur_Focus : Behaviour { }

public class CameraFilterPack_Blur_Radial_Fast : Behaviour
{
    public void Left() { }
    public void Right() { }
}
