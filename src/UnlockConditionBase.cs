/*
 * Contract for unlock conditions: ReadXml loads parameters, then IsFullfilled evaluates them.
 */
using System.Xml;

public abstract class UnlockConditionBase
{
    public abstract bool IsFullfilled();

    public abstract bool ReadXml(XmlReader subtree);
}
