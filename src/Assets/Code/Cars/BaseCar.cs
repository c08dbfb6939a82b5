/*
 * Empty car component type, referenced as a world's car physics.
 */
namespace Assets.Code.Cars {
  public class BaseCar : MonoBehaviour { }
}
