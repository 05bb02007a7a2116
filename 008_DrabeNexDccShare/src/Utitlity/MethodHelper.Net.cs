/*
 * Declares the callback signature for a low-level keyboard hook procedure.
 */
using DrabeNex.DccShare.Enums;
using System;

namespace DrabeNex.DccCore.Utility;

public delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);
