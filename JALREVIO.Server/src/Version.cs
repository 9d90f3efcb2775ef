[assembly: System.Reflection.AssemblyVersion("1.4.0.5")]
