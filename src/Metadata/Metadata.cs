/*
 * Metadata is the base for table rows read from XML. Each row exposes a key, a Bind flag and two
 * virtual hooks, CustomLoad and PostLoad, which subclasses override for per-row setup. The nested
 * BaseAttribute subclasses mark fields. Through AttributeBehavior they receive the row, its
 * XmlElement and the FieldInfo, so they can gather, copy, resolve or rescale that field's value.
 */
namespace Metadata
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;
    public class Metadata : ResourceManagerNew.Managed
    {
        /// <summary>
        /// Row key, set from the field marked with the Key attribute and returned by GetKey.
        /// </summary>
        public object key;

        public Metadata()
        {
        }

        public virtual bool Bind
        {
            get;
            set;
        }

        public virtual object GetKey()
        {
            return this.key;
        }

        public virtual void CustomLoad(XmlAttributeCollection attributes)
        {
        }

        public virtual void PostLoad(XmlAttributeCollection attributes)
        {
        }

        public class BaseAttribute : Attribute
        {
            public BaseAttribute()
            {
            }

            public virtual void AttributeBehavior(Metadata metadata, XmlElement node, FieldInfo field)
            {
            }
        }

        public class List : Metadata.BaseAttribute
        {
            public string[] TableNames;

            public List(params string[] tableNames)
            {
                this.TableNames = tableNames;
            }

            /// <summary>
            /// Acts only on array fields. It resolves the element type by name and converts each
            /// named column in TableNames order, so the names Reward_0 and Reward_1 give a
            /// two-element array. The element type must resolve through Type.GetType from its name,
            /// as System.Int32 and System.String do. A missing column throws when its Value is
            /// read, and a value that cannot convert throws from Convert.ChangeType.
            /// </summary>
            public override void AttributeBehavior(Metadata metadata, XmlElement node, FieldInfo field)
            {
                if (field.FieldType.ToString().Contains("[]"))
                {
                    Type t = Type.GetType(field.FieldType.ToString().Replace("[]", string.Empty));
                    ArrayList list = new ArrayList();
                    foreach (string text in this.TableNames)
                    {
                        list.Add(Convert.ChangeType(node.Attributes[text].Value, t));
                    }
                    Array array = list.ToArray(t);
                    field.SetValue(metadata, array);
                }
            }
        }

        public class Key : Metadata.BaseAttribute
        {
            public Key()
            {
            }

            /// <summary>
            /// Copies the field's current value, so the key matches the field only as it is when
            /// this runs.
            /// </summary>
            public override void AttributeBehavior(Metadata metadata, XmlElement node, FieldInfo field)
            {
                metadata.key = field.GetValue(metadata);
            }
        }

        public class TypeSpace : Metadata.BaseAttribute
        {
            public string Space;

            /// <summary>
            /// An empty space leaves Space null, which concatenates as nothing. TypeSpace("A")
            /// turns column value B into A.B, while TypeSpace() leaves it as B.
            /// </summary>
            public TypeSpace(string space = "")
            {
                if ((space != string.Empty))
                {
                    this.Space = (space + ".");
                }
            }

            /// <summary>
            /// Stores a System.Type in the field. An unresolved name is logged, then an exception
            /// is thrown whose message is the row key followed directly by TypeIsNull.
            /// </summary>
            public override void AttributeBehavior(Metadata metadata, XmlElement node, FieldInfo field)
            {
                string str = (this.Space + node.Attributes[field.Name].Value);
                Type type = Type.GetType(str);
                if ((type == null))
                {
                    Util.Debug.LogError(("Could not find type.| TypeName : " + str));
                    throw new Exception(metadata.key.ToString() + "TypeIsNull");
                }
                field.SetValue(metadata, type);
            }
        }

        public class MultiPly : Metadata.BaseAttribute
        {
            public float Value;

            public MultiPly(float value)
            {
                this.Value = value;
            }

            public override void AttributeBehavior(Metadata metadata, XmlElement node, FieldInfo field)
            {
                // Scales the value already in the field, which must be a float: 150 with factor
                // 0.01 gives 1.5, and running it twice would scale twice.
                field.SetValue(metadata, (((float)field.GetValue(metadata)) * this.Value));
            }
        }
    }
}
