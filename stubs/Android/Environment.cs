// Stand-in for Android's OS binding: the public Downloads folder is a folder of this machine,
// ~/Downloads, or the folder that LORVAREL_DOWNLOADS names, made when missing as Android always has it.

namespace com.beltelor.LORVARELLib.Android.Bindings.android.os {
  public static class Environment {
    public static File getExternalStoragePublicDirectoryDownloads() => new File(Directory.CreateDirectory(
      System.Environment.GetEnvironmentVariable("LORVAREL_DOWNLOADS") ??
      Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads")
    ).FullName);
  }

  public class File {
    readonly string path;
    public File(string path) { this.path = path; }
    public string getPath() => path;
  }
}
