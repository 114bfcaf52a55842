/*
 * XmlSerializer object model for an assembly-binding configuration. A root element holds
 * configuration entries, each with a runtime whose assemblyBinding blocks list dependentAssembly
 * entries, and each of those pairs an assemblyIdentity (name, publicKeyToken) with a
 * bindingRedirect (newVersion). Element and attribute names come from the Xml attributes, not from
 * the property names, so AssemblyBindings still maps to assemblyBinding. Everything from
 * assemblyBinding downward must be in the urn:schemas-microsoft-com:asm.v1 namespace, while root,
 * configuration and runtime are matched without a namespace, so a right-named element in the wrong
 * namespace is not bound. XmlSerializer skips any attributes that are not mapped here.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
   /// <remarks/>
   [System.Xml.Serialization.XmlRootAttribute(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
   public class AssemblyBinding
   {
      /// <summary>
      /// Holds one entry per dependentAssembly child, in document order. It has no initializer, so
      /// it stays null until assigned.
      /// </summary>
      private List<DependentAssembly> _dependentAssembly;

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute("dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
      public List<DependentAssembly> DependentAssembly
      {
         get
         {
            return _dependentAssembly;
         }
         set
         {
            _dependentAssembly = value;
         }
      }
   }

   /// <remarks/>
   [System.Xml.Serialization.XmlRootAttribute(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
   public class AssemblyIdentity
   {
      /// <summary>
      /// Both identity values are kept as the raw strings read, and nothing here parses or checks
      /// them.
      /// </summary>
      private string _name;
      private string _publicKeyToken;

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "name")]
      public string Name
      {
         get
         {
            return _name;
         }
         set
         {
            _name = value;
         }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "publicKeyToken")]
      public string PublicKeyToken
      {
         get
         {
            return _publicKeyToken;
         }
         set
         {
            _publicKeyToken = value;
         }
      }
   }

   /// <remarks/>
   [System.Xml.Serialization.XmlRootAttribute(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
   public class BindingRedirect
   {
      /// <summary>
      /// The redirect target is stored as text, not as a parsed version.
      /// </summary>
      private string _newVersion;

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "newVersion")]
      public string NewVersion
      {
         get
         {
            return _newVersion;
         }
         set
         {
            _newVersion = value;
         }
      }
   }

   /// <remarks/>
   [System.Xml.Serialization.XmlRootAttribute(ElementName = "configuration")]
   public class Configuration
   {
      /// <summary>
      /// XmlRootAttribute on these types applies only when the type is the document root. When a
      /// type is nested, the XmlElementAttribute on the parent property decides the element name
      /// and namespace.
      /// </summary>
      private Runtime _runtime;

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute("runtime")]
      public Runtime Runtime
      {
         get
         {
            return _runtime;
         }
         set
         {
            _runtime = value;
         }
      }
   }

   /// <remarks/>
   [System.Xml.Serialization.XmlRootAttribute(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
   public class DependentAssembly
   {
      /// <summary>
      /// Holds a single identity and a single redirect, so one redirect per dependent assembly is
      /// represented.
      /// </summary>
      private AssemblyIdentity _assemblyIdentity;
      private BindingRedirect _bindingRedirect;

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute("assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
      public AssemblyIdentity AssemblyIdentity
      {
         get
         {
            return _assemblyIdentity;
         }
         set
         {
            _assemblyIdentity = value;
         }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute("bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
      public BindingRedirect BindingRedirect
      {
         get
         {
            return _bindingRedirect;
         }
         set
         {
            _bindingRedirect = value;
         }
      }
   }

   /// <remarks/>
   [System.Xml.Serialization.XmlRootAttribute(ElementName = "root")]
   public class Root
   {
      /// <summary>
      /// Each configuration element under root becomes its own entry, in document order.
      /// </summary>
      private List<Configuration> _configuration;

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute("configuration")]
      public List<Configuration> Configuration
      {
         get
         {
            return _configuration;
         }
         set
         {
            _configuration = value;
         }
      }
   }

   /// <remarks/>
   [System.Xml.Serialization.XmlRootAttribute(ElementName = "runtime")]
   public class Runtime
   {
      /// <summary>
      /// Backs AssemblyBindings, and each assemblyBinding block in a runtime is kept as a separate
      /// entry.
      /// </summary>
      private List<AssemblyBinding> _assemblyBinding;

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
      public List<AssemblyBinding> AssemblyBindings
      {
         get
         {
            return _assemblyBinding;
         }
         set
         {
            _assemblyBinding = value;
         }
      }
   }
}
