/// <summary>
/// Exposes a fixed, read-only table of named layers as static properties. A static constructor
/// builds the list once, before any member is first used, and each property reads one entry from it
/// by list position, while All returns the whole list. The private constructor keeps the class from
/// being instantiated.
/// </summary>
public sealed class SRLayers
{
    const string _tsInternal = "1.1.1-Unity5";
    static System.Collections.Generic.IList<TypeSafe.Layer> __all;
    static SRLayers()
    {
        // Wrapping the array in ReadOnlyCollection makes Add, Remove and index assignment through
        // All throw NotSupportedException, so callers cannot swap the entries the properties
        // return.
        __all = new System.Collections.ObjectModel.ReadOnlyCollection<TypeSafe.Layer>
        (
            new TypeSafe.Layer[]
            {
                new TypeSafe.Layer(name:"Default", index:0),
                new TypeSafe.Layer(name:"TransparentFX", index:1),
                new TypeSafe.Layer(name:"Ignore Raycast", index:2),
                new TypeSafe.Layer(name:"Water", index:4),
                new TypeSafe.Layer(name:"UI", index:5),
                new TypeSafe.Layer(name:"Wheel", index:8),
                new TypeSafe.Layer(name:"Body", index:9),
                new TypeSafe.Layer(name:"Menu", index:10),
                new TypeSafe.Layer(name:"Bridge", index:11),
                new TypeSafe.Layer(name:"Cargo", index:12),
                new TypeSafe.Layer(name:"Floater", index:13),
                new TypeSafe.Layer(name:"Biker", index:14),
                new TypeSafe.Layer(name:"Biker Cage", index:15),
                new TypeSafe.Layer(name:"Enemy", index:16),
                new TypeSafe.Layer(name:"Enemy Wheel", index:17),
                new TypeSafe.Layer(name:"Terrain", index:18),
                new TypeSafe.Layer(name:"Background", index:19),
                new TypeSafe.Layer(name:"Coin", index:20),
                new TypeSafe.Layer(name:"Prop", index:21),
                new TypeSafe.Layer(name:"Obstacle for enemy", index:22),
                new TypeSafe.Layer(name:"Zombie bullet", index:23),
            }
        );
    }
    SRLayers() { }
    public static TypeSafe.Layer Default => __all[0];
    public static TypeSafe.Layer TransparentFX => __all[1];
    public static TypeSafe.Layer Ignore_Raycast => __all[2];
    /// <summary>
    /// Properties index by position in the list, not by layer index: layers 3, 6 and 7 are absent,
    /// so Water is position 3 but holds layer index 4, and Wheel is position 5 with index 8.
    /// Inserting an entry in the array shifts every later property.
    /// </summary>
    public static TypeSafe.Layer Water => __all[3];
    public static TypeSafe.Layer UI => __all[4];
    public static TypeSafe.Layer Wheel => __all[5];
    public static TypeSafe.Layer Body => __all[6];
    public static TypeSafe.Layer Menu => __all[7];
    public static TypeSafe.Layer Bridge => __all[8];
    public static TypeSafe.Layer Cargo => __all[9];
    public static TypeSafe.Layer Floater => __all[10];
    public static TypeSafe.Layer Biker => __all[11];
    public static TypeSafe.Layer Biker_Cage => __all[12];
    public static TypeSafe.Layer Enemy => __all[13];
    public static TypeSafe.Layer Enemy_Wheel => __all[14];
    public static TypeSafe.Layer Terrain => __all[15];
    public static TypeSafe.Layer Background => __all[16];
    public static TypeSafe.Layer Coin => __all[17];
    public static TypeSafe.Layer Prop => __all[18];
    public static TypeSafe.Layer Obstacle_for_enemy => __all[19];
    public static TypeSafe.Layer Zombie_bullet => __all[20];
    /// <summary>
    /// Returns the same shared read-only list on every call, in the order of the array above.
    /// </summary>
    public static System.Collections.Generic.IList<TypeSafe.Layer> All => __all;
}
