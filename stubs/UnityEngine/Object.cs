// Stand-in for Unity's UnityEngine.Object: the base of engine objects and assets.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }
}
