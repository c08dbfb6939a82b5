// Stand-ins for the Unity plug-ins the code uses: TypeSafe's layers, AdvancedInspector's attributes
// and Ferr2D's terrain.
using System;
using UnityEngine;

namespace TypeSafe {
  public sealed class Layer {
    public readonly string name;
    public readonly int index;
    public int mask => 1 << index;
    public Layer(string name, int index) { this.name = name; this.index = index; }
  }
}

namespace AdvancedInspector {
  [AttributeUsage(AttributeTargets.Field)] public class CreateDerived : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public class DontAllowSceneObject : Attribute { }
}

public class Ferr2DT_PathTerrain : MonoBehaviour {
  public Material TerrainMaterial;
}
