/*
 * Receives native pointers to two index arrays, their count, and a raw data buffer with its size.
 */
using System;

internal delegate void RawInputCallback(IntPtr rawInputHeaderIndices, IntPtr rawInputDataIndices, uint indicesCount, IntPtr rawInputData, uint rawInputDataSize);
