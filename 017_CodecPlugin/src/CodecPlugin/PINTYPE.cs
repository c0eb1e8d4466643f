/*
 * Distinguishes input pins from output pins.
 */
namespace CodecPlugin
{
  enum PINTYPE { INPUT, OUTPUT };
}
