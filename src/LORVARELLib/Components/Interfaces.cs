/*
 * One interface per Unity lifecycle message, so a component can declare which of them it
 * implements.
 */
namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_Start { void Start(); }
  public interface IMB_OnEnable { void OnEnable(); }
  public interface IMB_LateUpdate { void LateUpdate(); }
  public interface IMB_OnDisable { void OnDisable(); }
}
