/*
 * Doubly linked chain node with a fixed value, an owner flag and neighbour links.
 */
using System;

[Version(2)]
[Payload(0)]
internal sealed class ChainNode
{
  public readonly NodeValue Value;
  public ChainNode Next;
  public ChainNode Previous;
  public EdgeFlags Owner;

  public ChainNode(NodeValue value, EdgeFlags owner, ChainNode previous)
  {
    this.Value = value;
    this.Owner = owner;
    // Starts as the tail; previous.Next is left unchanged.
    this.Next = null;
    this.Previous = previous;
  }
}
