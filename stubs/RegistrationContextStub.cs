// Stand-in for the registration context that Visual Studio hands to a RegistrationAttribute; it
// records the keys and values written, and the rest throws. Compiled into the tests only.
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.IO;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector.Stubs
{
    public class RegistrationContextStub : RegistrationAttribute.RegistrationContext
    {
        private readonly Type _componentType;
        private readonly string _codeBase;

        public RegistrationContextStub(Type componentType, string codeBase)
        {
            _componentType = componentType;
            _codeBase = codeBase;
        }

        public Dictionary<string, Dictionary<string, object>> Keys { get; } = new Dictionary<string, Dictionary<string, object>>();

        public override Type ComponentType => _componentType;
        public override string CodeBase => _codeBase;

        /// <summary>
        /// Keys and values are kept in the Keys dictionaries in memory, and creating a name again
        /// reuses its values; Visual Studio's context writes them to its registration output
        /// instead.
        /// </summary>
        public override RegistrationAttribute.Key CreateKey(string name)
        {
            if (!Keys.TryGetValue(name, out Dictionary<string, object> values))
            {
                values = new Dictionary<string, object>();
                Keys[name] = values;
            }
            return new KeyStub(values);
        }

        public override void RemoveKey(string name)
        {
            Keys.Remove(name);
        }

        /// <summary>
        /// These members throw here, where Visual Studio's context returns values or performs the
        /// removal.
        /// </summary>
        public override string ComponentPath => throw new NotImplementedException();
        public override string InprocServerPath => throw new NotImplementedException();
        public override string RootFolder => throw new NotImplementedException();
        public override RegistrationMethod RegistrationMethod => throw new NotImplementedException();
        public override TextWriter Log => throw new NotImplementedException();
        public override void RemoveValue(string keyname, string valuename) => throw new NotImplementedException();
        public override void RemoveKeyIfEmpty(string name) => throw new NotImplementedException();
        public override string EscapePath(string str) => throw new NotImplementedException();

        private class KeyStub : RegistrationAttribute.Key
        {
            private readonly Dictionary<string, object> _values;

            public KeyStub(Dictionary<string, object> values)
            {
                _values = values;
            }

            public override void SetValue(string valueName, object value)
            {
                _values[valueName] = value;
            }

            public override void Close()
            {
            }

            public override RegistrationAttribute.Key CreateSubkey(string name) => throw new NotImplementedException();
        }
    }
}
