/*
 * Single publish step that takes two values and a list.
 */
using System.Collections.Generic;

internal interface IPublisher
{
    void Publish(cdk p0, bno p1, List<zw> p2);
}
