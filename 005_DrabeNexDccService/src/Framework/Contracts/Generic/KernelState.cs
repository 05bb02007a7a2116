/*
 * Life cycle of a kernel: built (Default), given its services (Injected), started (Running).
 */
namespace DrabeNex.DccService.Framework.Contracts.Generic
{
    public enum KernelState
    {
        None = 0,
        Default = 1,
        Injected = 2,
        Running = 3
    }
}
