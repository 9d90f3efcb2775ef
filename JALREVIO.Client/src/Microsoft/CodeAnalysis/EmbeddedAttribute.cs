using System;

namespace Microsoft.CodeAnalysis;

// This is a copy of the SDK-provided type:
// C:\Program Files\dotnet\packs\Microsoft.NET.Sdk.WebAssembly.Pack\<VERSION>\tools\net10.0\Microsoft.AspNetCore.Components.Web.FormMapping.Generator.dll
//
// That generator provides a copy of it, but placing an existing compiler provided type declaration here will defer
// it to the compiler-provided copy.
//
// ref: https://github.com/dotnet/runtime/blob/f066d07d738b630b0d33ac275b113c056b6afe6d/src/libraries/System.Private.CoreLib/src/System/Runtime/CompilerServices/EmbeddedAttribute.cs
// > The resulting attribute is injected into any assembly that contains a type that has a type reference to EmbeddedAttribute.

internal sealed partial class EmbeddedAttribute : global::System.Attribute
{
}
