// Helper shared by the stand-ins under stubs/ (it stands in for nothing): short bindable-property declarations.
using System;
using Xamarin.Forms;

internal static class Bp
{
    internal static BindableProperty Of<TOwner, T>(string name, T defaultValue = default, Action<TOwner, T, T> changed = null) where TOwner : BindableObject
        => BindableProperty.Create(name, typeof(T), typeof(TOwner), defaultValue,
            propertyChanged: changed == null ? null : (b, o, n) => changed((TOwner)b, (T)o, (T)n));
}
