/*
 * Plain holders for car sprites, a skin model that wraps a car prefab, and the full car list, plus
 * an empty unlock controller.
 */
namespace Assets.Code.Cars {
  public class CarSprites {
    public Option<SoundInfo> carSelectSound;
  }

  public class CarsSkinModel {
    public CarBinding prefab;
  }

  public class AllCars {
    public ImmutableArray<CarsSkinModel> models;
  }

  public class CarUnlocksController { }
}
