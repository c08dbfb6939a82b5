/*
 * Puts off building a value until tryInit is called; the first call that finishes completes the
 * future, and later calls do nothing.
 */
namespace com.beltelor.LORVARELGame.Init {
  public interface IDelayedInitSubsystem<A> {
    Future<A> future { get; }
    void tryInit();
  }

  public class DelayedInitSubsystem<A> : IDelayedInitSubsystem<A> {
    readonly Fn<A> init;
    readonly Promise<A> promise = new Promise<A>();
    public Future<A> future => promise.future;

    public DelayedInitSubsystem(Fn<A> init) { this.init = init; }

    public void tryInit() {
      // If init throws, the promise stays incomplete and the next tryInit runs init again.
      if (future.value.isNone) promise.complete(init());
    }
  }
}
