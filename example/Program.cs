using System;

// Reads a line at a time: the name of an object to click or a host word; then prints the screen.
if (Array.IndexOf(args, "--android") >= 0) Application.platform = RuntimePlatform.Android;
AdNetwork.sdkOfferwall = Array.IndexOf(args, "--sdk-offerwall") >= 0;
Scene.build();
Scene.settle();
Console.WriteLine("screen: " + LORVARELSettings.currentScreen.getOrElse("none"));
string line;
while ((line = Console.ReadLine()) != null) {
  if (!Scene.input(line.Trim())) Console.WriteLine("nothing to click: " + line);
  Scene.settle();
  Console.WriteLine($"{line} -> screen: {LORVARELSettings.currentScreen.getOrElse("none")}, music {(Scene.main.backgroundAudio.isPlaying ? "on" : "off")}");
}
