// Stand-in for the Welririx console framework (Welririx.Core.ConfigurationNew.Derived.Billing): the Billing
// configuration section, read from the project's Billing.config by ConfigContext. See README.md.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Welririx.Core.ConfigurationNew.Derived.Billing
{
    /// <summary>
    /// The Billing section: &lt;Billing&gt;&lt;Items&gt;&lt;Types name=".."&gt;&lt;Type value=".." /&gt;, and the same under &lt;Links&gt; with &lt;Type name=".." /&gt;
    /// </summary>
    public class BillingConfig
    {
        public BillingConfig(XElement p_Root)
        {
            Config = new BillingConfigElement(p_Root);
        }

        public BillingConfigElement Config { get; private set; }
    }

    public class BillingConfigElement
    {
        internal BillingConfigElement(XElement p_Root)
        {
            Items = new TypesElementCollection<TypesConfigElement>(p_Root.Element("Items"), l_Types => new TypesConfigElement(l_Types));
            Links = new TypesElementCollection<LinksTypesConfigElement>(p_Root.Element("Links"), l_Types => new LinksTypesConfigElement(l_Types));
        }

        public TypesElementCollection<TypesConfigElement> Items { get; private set; }
        public TypesElementCollection<LinksTypesConfigElement> Links { get; private set; }
    }

    /// <summary>
    /// The &lt;Types&gt; lists of a part of the section, by name
    /// </summary>
    public class TypesElementCollection<T>
    {
        private readonly XElement m_Element;
        private readonly System.Func<XElement, T> m_Create;

        internal TypesElementCollection(XElement p_Element, System.Func<XElement, T> p_Create)
        {
            m_Element = p_Element;
            m_Create = p_Create;
        }

        public T GetTypesElement(string p_Name)
        {
            return m_Create(m_Element.Elements("Types").Single(l_Types => (string)l_Types.Attribute("name") == p_Name));
        }
    }

    public class TypesConfigElement
    {
        internal TypesConfigElement(XElement p_Types)
        {
            Types = p_Types.Elements("Type").Select(l_Type => new TypeConfigElement((string)l_Type.Attribute("value"))).ToList();
        }

        public IEnumerable<TypeConfigElement> Types { get; private set; }
    }

    public class TypeConfigElement
    {
        internal TypeConfigElement(string p_Value)
        {
            Value = p_Value;
        }

        public string Value { get; private set; }
    }

    public class LinksTypesConfigElement
    {
        internal LinksTypesConfigElement(XElement p_Types)
        {
            Types = p_Types.Elements("Type").Select(l_Type => new LinksTypeConfigElement((string)l_Type.Attribute("name"))).ToList();
        }

        public IEnumerable<LinksTypeConfigElement> Types { get; private set; }
    }

    public class LinksTypeConfigElement
    {
        internal LinksTypeConfigElement(string p_Name)
        {
            Name = p_Name;
        }

        public string Name { get; private set; }
    }
}
