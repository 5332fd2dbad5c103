/*
 * Writes and removes a toolbox registration key for the assembly of the class carrying the
 * attribute. The key holds the given name as its default value, the code base, and whether the
 * controls are WPF.
 */
using System;

namespace Microsoft.VisualStudio.Shell
{
    /// <summary>
    /// Registers the controls of the assembly in the Visual Studio toolbox, in the tab given by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ProvideToolboxControlAttribute : RegistrationAttribute
    {
        private readonly string _name;
        private readonly bool _isWpfControls;

        public ProvideToolboxControlAttribute(string name, bool isWpfControls)
        {
            _name = name;
            _isWpfControls = isWpfControls;
        }

        private static string GetKeyName(RegistrationContext context)
        {
            // The key depends only on the assembly's full name, so every class in one assembly
            // maps to the same key.
            return @"ToolboxControlsInstaller\" + context.ComponentType.Assembly.FullName;
        }

        public override void Register(RegistrationContext context)
        {
            // The key is disposed right after its three values are set.
            using (Key key = context.CreateKey(GetKeyName(context)))
            {
                key.SetValue(string.Empty, _name);
                key.SetValue("Codebase", context.CodeBase);
                key.SetValue("WpfControls", _isWpfControls ? "1" : "0");
            }
        }

        public override void Unregister(RegistrationContext context)
        {
            context.RemoveKey(GetKeyName(context));
        }
    }
}
