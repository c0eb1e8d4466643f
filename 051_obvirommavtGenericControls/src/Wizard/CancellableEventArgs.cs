using System;

namespace obviro.mm.avt.GenericControls.Wizard
{
  /// <summary>
  /// Arguments of a wizard request (cancel, back, next, finish). A handler that sets Cancelled
  /// keeps the wizard where it is.
  /// </summary>
  public class CancellableEventArgs : EventArgs
  {
    public bool Cancelled { get; set; }
  }
}
