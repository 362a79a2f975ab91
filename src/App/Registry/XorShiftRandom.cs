using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace App.Registry;

/// <summary>
///   A shared <see cref="System.Random"/>, a fast xorshift byte generator and list shuffling.
/// </summary>
public static class XorShiftRandom
{
  /// <summary>
  /// Gets shared instance of <see cref='System.Random'/> for this process.
  /// </summary>
  public static Random Generator
  {
    get
    {
      // The lazy check is not locked, so two threads on first use may each build a generator and
      // one instance is lost.
      if(_rand == null)
      {
        // Clock ticks, a constant and the process id are combined so processes started in the same
        // tick get different seeds.
        int seed = (int) ( DateTime.Now.Ticks & 0xFFFFFFFF ) ^ 0x4AAAAAAA ^ Process.GetCurrentProcess().Id;

        // this isn't pretty, but it gets some entropy into the random seed.
        foreach(System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
        {
          if(drive.IsReady)
          {
            // Free space on each ready drive is folded into the seed; drives that are not ready
            // are skipped because reading them would throw.
            seed ^= (int) ( drive.AvailableFreeSpace & 0xFFFFFFFF );
          }
        }

        _rand = new Random( seed );
      }
      return _rand;
    }
  }

  /// <summary>
  /// The shared generator.
  /// </summary>
  private static Random? _rand;

  /// <summary>
  /// Seeds the xorshift state from the shared generator once.
  /// </summary>
  public static void SeedState()
  {
    if(!_isInitiailized)
    {
      _ = Generator;
      // Next(int.MaxValue) yields values below 2^31, so each state word starts with its top bit
      // clear; an all-zero state would make every output zero.
      _xsi = (uint)_rand!.Next( int.MaxValue );
      _xsj = (uint) _rand.Next( int.MaxValue );
      _xsk = (uint) _rand.Next( int.MaxValue );
      _xsl = (uint) _rand.Next( int.MaxValue );
      _isInitiailized = true;
    }
  }

  /// <summary>
  /// Gets the random bytes.
  /// </summary>
  /// <param name="output">The output.</param>
  /// <param name="numRandomBytes">The output length.</param>
  public static void FillBytes( byte[] output,
    int numRandomBytes )
  {
    if(!_isInitiailized)
    {
      SeedState();
    }

    uint t;
    int buffered = 0;

    // Whole 4-byte words are written while at least four bytes remain; for 10 bytes this fills 8,
    // then the tail below writes 2.
    while(buffered <= numRandomBytes - 4)
    {
      t = _xsi ^ ( _xsi << 11 );
      _xsi = _xsj;
      _xsj = _xsk;
      _xsk = _xsl;
      // This is xorshift128: the four words shift down and the newest word mixes the oldest with
      // itself.
      _xsl = _xsl ^ ( _xsl >> 19 ) ^ ( t ^ ( t >> 8 ) );

      // Bytes are written least significant first, and the array must hold at least numRandomBytes
      // bytes.
      output[buffered++] = (byte) ( _xsl & 0xFF );
      output[buffered++] = (byte) ( ( _xsl >> 8 ) & 0xFF );
      output[buffered++] = (byte) ( ( _xsl >> 16 ) & 0xFF );
      output[buffered++] = (byte) ( ( _xsl >> 24 ) & 0xFF );
    }

    if(buffered < numRandomBytes)
    {
      // One more word is made for the remaining 1 to 3 bytes; its unused high bytes are discarded.
      t = _xsi ^ ( _xsi << 11 );
      _xsi = _xsj;
      _xsj = _xsk;
      _xsk = _xsl;
      _xsl = _xsl ^ ( _xsl >> 19 ) ^ ( t ^ ( t >> 8 ) );

      output[buffered++] = (byte) ( _xsl & 0xFF );

      if(buffered < numRandomBytes)
      {
        output[buffered++] = (byte) ( ( _xsl >> 8 ) & 0xFF );
      }

      if(buffered < numRandomBytes)
      {
        output[buffered++] = (byte) ( ( _xsl >> 16 ) & 0xFF );
      }

      if(buffered < numRandomBytes)
      {
        output[buffered++] = (byte) ( ( _xsl >> 24 ) & 0xFF );
      }
    }
  }

  /// <summary>
  /// State for the xorshift generator.
  /// </summary>
  private static uint _xsi, _xsj, _xsk, _xsl;

  /// <summary>
  /// True if we've initialized the xorshift state.
  /// </summary>
  private static bool _isInitiailized;

  /// <summary>
  /// Shuffles the list in place.
  /// </summary>
  /// <param name="list">The list to shuffle.</param>
  public static void Shuffle<T>( this IList<T> list )
  {
    int n = list.Count;
    while(n > 1)
    {
      --n;
      // Fisher-Yates: k ranges 0..n inclusive, so an element can stay in place, which gives an
      // unbiased shuffle.
      int k = Generator.Next( n + 1 );
      T value = list[ k ];
      list[ k ] = list[ n ];
      list[ n ] = value;
    }
  }
}
