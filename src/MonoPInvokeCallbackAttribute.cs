/*
 * Defines an attribute that takes a Type argument but stores nothing, since its constructor body
 * is empty.
 */
using System;

/// <summary>
///   Shared code can't be used in plugins, so this is used as a
///   replacement for the attribute used for that purpose.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
  public MonoPInvokeCallbackAttribute (Type type)
  {
  }
}
