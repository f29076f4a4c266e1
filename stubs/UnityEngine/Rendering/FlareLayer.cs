// Stand-in for Unity's FlareLayer (UnityEngine.CoreModule): a camera's lens-flare switch; nothing is drawn.
namespace UnityEngine
{
    public class FlareLayer : Behaviour { }
}
