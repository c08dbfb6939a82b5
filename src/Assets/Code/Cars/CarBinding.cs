/*
 * Car prefab component. Both load methods return the stored sprites; the async one returns an
 * operation at full progress and an already successful future.
 */
namespace Assets.Code.Cars {
  public class CarBinding : MonoBehaviour {
    public string uniqueIdentifier;
    public bool supportsMiniGames;
    public CarSprites sprites;

    public CarSprites loadCarSprites() => sprites;

    public Tpl<AsyncOperation, Future<CarSprites>> loadCarSpritesAsync() =>
      F.t(new AsyncOperation { progress = 1 }, Future<CarSprites>.successful(sprites));
  }
}
