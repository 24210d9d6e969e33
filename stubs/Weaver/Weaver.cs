// Stand-in for Unity's UNet weaver. Usage: Weaver <assembly.dll>. Each method marked [Command] or [ClientRpc]
// (UnityEngine.Networking) in a class deriving from NetworkBehaviour gets, at the start of its body:
//     if (NetworkBehaviour.InterceptCommand(this, "CmdName", new object[] { arg1, arg2... })) return;   (InterceptRpc for RPCs)
// The assembly is rewritten in place (read into memory first), with its portable pdb when it has one (symbols never fail the
// step), and marked with a resource so that weaving it again changes nothing.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

namespace Weaver
{
    public static class Program
    {
        const string Mark = "UNetWeaver.Woven";
        const string Networking = "UnityEngine.Networking";

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Weaver <assembly.dll>");
                return 2;
            }
            try
            {
                int woven = Weave(Path.GetFullPath(args[0]));
                Console.WriteLine(woven < 0 ? "Weaver: " + args[0] + " is already woven" : "Weaver: " + woven + " method(s) woven in " + args[0]);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Weaver: error: weaving " + args[0] + " failed: " + e);
                return 1;
            }
        }

        /// <summary>Weaves the assembly at that path; returns the number of methods woven, or -1 if it was woven already.</summary>
        public static int Weave(string path)
        {
            string pdb = Path.ChangeExtension(path, ".pdb");
            var resolver = new DefaultAssemblyResolver();
            resolver.AddSearchDirectory(Path.GetDirectoryName(path));
            var parameters = new ReaderParameters { AssemblyResolver = resolver, ReadingMode = ReadingMode.Immediate };
            AssemblyDefinition assembly = null;
            if (File.Exists(pdb))
            {
                try
                {
                    assembly = AssemblyDefinition.ReadAssembly(new MemoryStream(File.ReadAllBytes(path)), new ReaderParameters
                    {
                        AssemblyResolver = resolver, ReadingMode = ReadingMode.Immediate, ReadSymbols = true,
                        SymbolStream = new MemoryStream(File.ReadAllBytes(pdb)), SymbolReaderProvider = new PortablePdbReaderProvider()
                    });
                }
                catch (Exception e)
                {
                    Console.WriteLine("Weaver: symbols not read (" + e.Message + ")");
                }
            }
            assembly = assembly ?? AssemblyDefinition.ReadAssembly(new MemoryStream(File.ReadAllBytes(path)), parameters);
            using (assembly)
            {
                ModuleDefinition module = assembly.MainModule;
                if (module.Resources.Any(r => r.Name == Mark)) return -1;
                int count = 0;
                foreach (TypeDefinition type in module.GetTypes().Where(IsNetworkBehaviour).ToList())
                    foreach (MethodDefinition method in type.Methods.ToList())
                    {
                        // Only [Command] and [ClientRpc] are handled in this stub. The UNet weaver
                        // also processes members such as [SyncVar], [TargetRpc] and [Server]; this
                        // stub leaves those unchanged.
                        string hook = method.CustomAttributes.Any(a => a.AttributeType.FullName == Networking + ".CommandAttribute") ? "InterceptCommand"
                            : method.CustomAttributes.Any(a => a.AttributeType.FullName == Networking + ".ClientRpcAttribute") ? "InterceptRpc" : null;
                        if (hook != null && Intercept(module, type, method, hook)) count++;
                    }
                module.Resources.Add(new EmbeddedResource(Mark, ManifestResourceAttributes.Private, new byte[0]));
                Write(assembly, path, pdb);
                return count;
            }
        }

        static bool IsNetworkBehaviour(TypeDefinition type)
        {
            for (TypeReference t = type.BaseType; t != null;)
            {
                if (t.FullName == Networking + ".NetworkBehaviour") return true;
                TypeDefinition definition;
                try
                {
                    definition = t.Resolve();
                }
                catch (AssemblyResolutionException)
                {
                    return false;
                }
                if (definition == null) return false;
                t = definition.BaseType;
            }
            return false;
        }

        /// <summary>Prepends the hook call to the method's body.</summary>
        static bool Intercept(ModuleDefinition module, TypeDefinition type, MethodDefinition method, string hook)
        {
            // The UNet weaver rejects command names without the Cmd prefix and RPC names without
            // the Rpc prefix, and generates call and invoke methods that serialize the arguments
            // into a network message. This stub checks no names and only hands the boxed arguments
            // to the hook.
            if (method.IsStatic || !method.HasBody || method.ReturnType.MetadataType != MetadataType.Void || method.Parameters.Any(p => p.ParameterType.IsByReference))
            {
                Console.WriteLine("Weaver: warning: " + type.FullName + "." + method.Name + " is not woven: a [Command] or [ClientRpc] must be an instance method returning void, without ref or out parameters");
                return false;
            }
            TypeReference behaviour = NetworkBehaviourReference(module, type);
            var intercept = new MethodReference(hook, module.TypeSystem.Boolean, behaviour) { HasThis = false };
            intercept.Parameters.Add(new ParameterDefinition(behaviour));
            intercept.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            intercept.Parameters.Add(new ParameterDefinition(new ArrayType(module.TypeSystem.Object)));

            MethodBody body = method.Body;
            body.SimplifyMacros();
            ILProcessor il = body.GetILProcessor();
            Instruction first = body.Instructions[0];
            var code = new System.Collections.Generic.List<Instruction>
            {
                il.Create(OpCodes.Ldarg, body.ThisParameter),
                il.Create(OpCodes.Ldstr, method.Name),
                il.Create(OpCodes.Ldc_I4, method.Parameters.Count),
                il.Create(OpCodes.Newarr, module.TypeSystem.Object)
            };
            for (int i = 0; i < method.Parameters.Count; i++)
            {
                ParameterDefinition parameter = method.Parameters[i];
                code.Add(il.Create(OpCodes.Dup));
                code.Add(il.Create(OpCodes.Ldc_I4, i));
                code.Add(il.Create(OpCodes.Ldarg, parameter));
                if (parameter.ParameterType.IsValueType || parameter.ParameterType.IsGenericParameter) code.Add(il.Create(OpCodes.Box, parameter.ParameterType));
                code.Add(il.Create(OpCodes.Stelem_Ref));
            }
            code.Add(il.Create(OpCodes.Call, intercept));
            code.Add(il.Create(OpCodes.Brfalse, first));
            code.Add(il.Create(OpCodes.Ret));
            foreach (Instruction instruction in code) il.InsertBefore(first, instruction);
            body.OptimizeMacros();
            return true;
        }

        /// <summary>UnityEngine.Networking.NetworkBehaviour as the type's base chain names it (so no engine assembly is needed here).</summary>
        static TypeReference NetworkBehaviourReference(ModuleDefinition module, TypeDefinition type)
        {
            for (TypeReference t = type.BaseType; ; t = t.Resolve().BaseType)
                if (t.FullName == Networking + ".NetworkBehaviour") return module.ImportReference(t);
        }

        static void Write(AssemblyDefinition assembly, string path, string pdb)
        {
            if (assembly.MainModule.HasSymbols)
            {
                try
                {
                    var dll = new MemoryStream();
                    var symbols = new MemoryStream();
                    assembly.Write(dll, new WriterParameters { WriteSymbols = true, SymbolStream = symbols, SymbolWriterProvider = new PortablePdbWriterProvider() });
                    File.WriteAllBytes(path, dll.ToArray());
                    File.WriteAllBytes(pdb, symbols.ToArray());
                    return;
                }
                catch (Exception e)
                {
                    Console.WriteLine("Weaver: symbols not written (" + e.Message + ")");
                }
            }
            var plain = new MemoryStream();
            assembly.Write(plain);
            File.WriteAllBytes(path, plain.ToArray());
        }
    }
}
