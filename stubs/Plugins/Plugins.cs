// Stand-ins for the Unity plug-ins the code uses: TypeSafe's layers, AdvancedInspector's attributes
// and Ferr2D's terrain.
using System;

namespace TypeSafe {
  public sealed record Layer(string name, int index) {
    public int mask => 1 << index;
  }
}

namespace AdvancedInspector {
  [AttributeUsage(AttributeTargets.Field)] public class CreateDerived : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public class DontAllowSceneObject : Attribute { }
}

public class Ferr2DT_PathTerrain : MonoBehaviour {
  public Material TerrainMaterial;
}
