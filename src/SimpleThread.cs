/*
 * Packs a Start delegate and its Form1 argument into a helper object, so the returned unstarted
 * Thread calls s(o) once started.
 */
using System.Threading;

namespace FreeFile {
public class SimpleThread {
  public delegate void Start(Form1 o);
  public static Thread CreateThread(Start s, Form1 arg) {
    Args a = new Args();
    a.o = arg;
    a.s = s;
    return new Thread(new ThreadStart(a.work));
  }
  private class Args {
    public Form1 o;
    public Start s;
    public void work() {
      s(o);
    }
  }
}
}
