/*
 * Builds a result from a model state and an item list.
 */
using System.Collections.Generic;

internal interface IResultBuilder
{
  hj Build(ModelStateBase state, List<zc> items);
}
