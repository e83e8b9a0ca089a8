/*
 * Marks game pieces along straight lines through a board cell for a row, column or diagonal
 * action, chosen by _actionState. ShowAvailableZoonyForSelecting and SelectAvailableZoony walk the
 * same paths, each step length set by redPower, bluePower or greenPower. Both share
 * allPositionsAvailable, which records every visited position and makes later walks skip it. A
 * piece counts if it sits directly in _model._map, or inside a "MushroomGrowing" or "SlimeGrowing"
 * object whose matching layer holds it. Each such cell gets an animation tagged with that layer,
 * and SelectAvailableZoony also passes it to ShowParticle, which fills allPositionsSelected and
 * allParticles.
 */
using System;
using Firebase.Analytics;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class LevelController : MonoBehaviour
{
    /// <summary>
    /// Each axis is walked twice from the dragged cell, once forwards and once backwards, for power
    /// steps each. The origin is counted by the first walk and skipped by the second, so a line
    /// covers up to 2*power-1 cells. Example: redPower 3, drag at (5,2), levelWidth 7. The forward
    /// walk visits x=5 and x=6, then records x=7 and breaks. The backward walk skips x=5 and visits
    /// x=4 and x=3. Cells 3 to 6 are checked, and (7,2) is left in allPositionsAvailable as an
    /// out-of-range entry.
    /// </summary>
    void ShowAvailableZoonyForSelecting(MathTools.IntVector2 cellPositionWhenMouseDrag)
    {
        // Row branch: y stays fixed, only x moves, and the reach is redPower. If redPower is zero
        // or negative, neither loop runs and nothing is recorded.
        if (_actionState == ActionState.RemoveRow)
        {
            // The forward walk starts on the dragged cell itself, so that cell is handled here and
            // not in the backward walk.
            int tempX = cellPositionWhenMouseDrag.x;

            for (int i = 0; i < redPower; i++)
            {
                // Positions already in allPositionsAvailable are skipped but still use up a step.
                // This method never removes entries, so a cell recorded by an earlier call stays
                // skipped on every later call until the list is emptied.
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y)))
                {
                    // The position is stored before the bounds test. The first out-of-range
                    // position is therefore kept in the list as well, and the break comes right
                    // after storing it.
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y));
                    // Only the upper bound is tested because this walk only increases x. The start
                    // is assumed to lie inside the board. The array is indexed only after this
                    // test, so an out-of-range x is never read from _model._map.
                    if (tempX >= _model.level.levelWidth)
                        break;

                    // The three layer tests are tried in order and the first match wins. A cell
                    // whose own object name contains "Zoony" is tagged "map" before the mushroom
                    // or slime layers are looked at.
                    if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                        _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "map");
                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        // _mapOfGrowingObjects is read only after the map object's name has
                        // matched "MushroomGrowing". The piece inside that growing object gets the
                        // "mushroom" tag.
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "mushroom");

                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        // Same pattern for slime: the _mapOfSlime entry is read only once the map
                        // object's name contains "SlimeGrowing".
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "slime");
                    }
                }

                // The step advances whether or not the cell was skipped, so a skipped cell
                // shortens how far the walk reaches.
                tempX += 1;
            }

            // The backward walk restarts at the dragged cell. Its first step finds that position
            // already stored by the forward walk and does nothing except move left.
            tempX = cellPositionWhenMouseDrag.x;
            for (int i = 0; i < redPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y));
                    // Mirror of the forward walk: only x < 0 can occur here, and the board width
                    // is not tested.
                    if (tempX < 0)
                        break;

                    if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                        _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "map");
                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "mushroom");

                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "slime");
                    }
                }

                // Moves one column to the left for the next step.
                tempX -= 1;
            }

        }
        else if (_actionState == ActionState.RemoveColumn)
        {
            // Column branch: x stays fixed and y moves, with the reach set by bluePower. Example:
            // bluePower 2, drag (3,0), levelHeight 5. Forward checks y=0 and y=1. Backward skips
            // y=0, then records (3,-1) and breaks. The list gains three entries and two cells are
            // checked.
            int tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < bluePower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY));
                    // Upper bound of the column walk is levelHeight, tested before any array read.
                    if (tempY >= _model.level.levelHeight)
                        break;

                    if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                        _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "map");
                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "mushroom");


                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "slime");
                    }
                }

                // Step downwards in index terms: y grows by one each iteration.
                tempY += 1;
            }

            // The second column walk restarts at the origin and moves toward y = 0.
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < bluePower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY));
                    // Only the lower bound matters while y decreases, so the first negative y ends
                    // this walk after it is stored.
                    if (tempY < 0)
                        break;

                    if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                        _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "map");
                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "mushroom");

                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "slime");
                    }
                }

                // y shrinks by one per step until greenPower steps run out or the edge is passed.
                tempY -= 1;
            }
        }
        else if (_actionState == ActionState.RemoveDiagonal)
        {
            // Diagonal branch: four walks of greenPower steps each, one per diagonal direction,
            // all starting at the dragged cell. Example: greenPower 2 at (0,0) on a 4x4 board.
            // Only (0,0) and (1,1) are checked. Three further out-of-range entries, (-1,-1),
            // (1,-1) and (-1,1), are stored as each walk breaks.
            int tempX = cellPositionWhenMouseDrag.x;
            int tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // Both coordinates increase here, so the walk stops as soon as either one
                    // reaches its upper bound.
                    if (tempX >= _model.level.levelWidth || tempY >= _model.level.levelHeight)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }


                }

                // x and y move together, tracing the diagonal towards larger indices on both axes.
                tempX += 1;
                tempY += 1;
            }

            // Second diagonal walk goes the opposite way, with both coordinates decreasing, and
            // starts by skipping the already stored origin.
            tempX = cellPositionWhenMouseDrag.x;
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // Either coordinate going negative ends this walk. The upper bounds cannot be
                    // passed while both values shrink.
                    if (tempX < 0 || tempY < 0)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                        _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }
                }

                // Both coordinates step down together.
                tempX -= 1;
                tempY -= 1;
            }

            // Third walk covers the other diagonal: x grows while y shrinks.
            tempX = cellPositionWhenMouseDrag.x;
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // Mixed bounds match the mixed directions: x is tested against levelWidth, and
                    // y is tested against zero.
                    if (tempX >= _model.level.levelWidth || tempY < 0)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                        _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }
                }

                // x moves right and y moves towards zero at the same rate.
                tempX += 1;
                tempY -= 1;
            }

            // Fourth walk is the reverse of the third: x shrinks while y grows.
            tempX = cellPositionWhenMouseDrag.x;
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // x is tested against zero and y against levelHeight, the only edges this
                    // direction can cross.
                    if (tempX < 0 || tempY >= _model.level.levelHeight)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                        _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }
                }

                // x decreases and y increases, completing the fourth diagonal direction.
                tempX -= 1;
                tempY += 1;
            }
        }
    }

    /// <summary>
    /// Records (x, y) once in allPositionsSelected, then spawns a particle effect coloured by the
    /// action state if the cell holds a creature. For any other cell it appends null to
    /// allParticles, so code that reads that list has to allow null entries.
    /// </summary>
    void ShowParticle(int x, int y)
    {
        // The Contains check only stops duplicate positions. The particle code below is not
        // guarded by it, so a second call for the same (x,y) spawns another effect and appends
        // another entry to allParticles.
        if (!allPositionsSelected.Contains(new MathTools.IntVector2(x, y)))
        {
            allPositionsSelected.Add(new MathTools.IntVector2(x, y));
        }

        // && binds tighter than ||, so this is the same three-way creature test the walks use:
        // direct, inside a mushroom, or inside slime. The calls in SelectAvailableZoony
        // come only after that test has passed.
        if (_model._map[x, y] != null &&
            _model._map[x, y].name.Contains("Zoony") ||
            (_model._map[x, y] != null &&
             _model._map[x, y].name.Contains("MushroomGrowing") &&
             _model._mapOfGrowingObjects[x, y].name.Contains("Zoony")) ||
            (_model._map[x, y] != null &&
             _model._map[x, y].name.Contains("SlimeGrowing") &&
             _model._mapOfSlime[x, y].name.Contains("Zoony")))
        {
            // The effect is placed at the object in _model._map. For a piece inside a mushroom or
            // slime, that is the growing object's transform, not the inner piece.
            Vector3 position = _model._map[x, y].transform.position;
            Quaternion rotationAngle = _model._map[x, y].transform.rotation;

                // The switch has no default case. In any action state other than the three
                // removals, a cell with a piece adds nothing to allParticles, not even a null.
                switch (_actionState)
                {
                    case ActionState.RemoveDiagonal:
                        // Diagonal removals use the green prefab. Resources.Load runs on every
                        // call, and its result is cast to GameObject for the instance.
                        allParticles.Add(
                            (GameObject) Instantiate(Resources.Load("Particals/PFX_P_Match_v1_green", typeof(GameObject)), position, rotationAngle));
                        break;
                    case ActionState.RemoveRow:
                        // Row removals use the red prefab, at the same position and rotation as
                        // the other colours.
                        allParticles.Add(
                            (GameObject) Instantiate(Resources.Load("Particals/PFX_P_Match_v1_red", typeof(GameObject)), position, rotationAngle));
                        break;
                    case ActionState.RemoveColumn:
                        // Column removals use the blue prefab.
                        allParticles.Add(
                            (GameObject) Instantiate(Resources.Load("Particals/PFX_P_Match_v1_blue", typeof(GameObject)), position, rotationAngle));
                        break;
                }
        }

        else
        {
            allParticles.Add(null);
        }

    }
    /// <summary>
    /// Same walks as ShowAvailableZoonyForSelecting, with the same bounds, de-duplication and layer
    /// order. Each creature cell reached is also passed to ShowParticle, which records it as
    /// selected and spawns its effect. Cells skipped because allPositionsAvailable already holds
    /// them get neither the effect nor the selection record.
    /// </summary>
    void SelectAvailableZoony(MathTools.IntVector2 cellPositionWhenMouseDrag)
    {
        // This method records into the same allPositionsAvailable as
        // ShowAvailableZoonyForSelecting. If that method has already walked these cells and the
        // list has not been emptied, every cell here is skipped. No particle is spawned and
        // allPositionsSelected stays unchanged.
        if (_actionState == ActionState.RemoveRow)
        {
            int tempX = cellPositionWhenMouseDrag.x;

            for (int i = 0; i < redPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y));
                    if (tempX >= _model.level.levelWidth)
                        break;

                    if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                        _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        // ShowParticle runs before the animation call and repeats the layer test,
                        // which passes here because this branch already matched.
                        ShowParticle(tempX, cellPositionWhenMouseDrag.y);
                        // After the particle is recorded, the piece gets the same "map" animation
                        // the highlighting walk uses.
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "map");
                        
                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        // A mushroom-held piece still gets its particle at the mushroom object's
                        // position.
                        ShowParticle(tempX, cellPositionWhenMouseDrag.y);
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "mushroom");

                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        // Slime case: the particle comes first, then the animation tagged "slime".
                        ShowParticle(tempX, cellPositionWhenMouseDrag.y);
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "slime");
                    }
                }

                // The step advances even when the position was skipped, matching the highlighting
                // walk step for step.
                tempX += 1;
            }

            // Backward row walk. Its first step finds the origin already stored and records
            // nothing for it.
            tempX = cellPositionWhenMouseDrag.x;
            for (int i = 0; i < redPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, cellPositionWhenMouseDrag.y));
                    // The first negative x is stored and then ends the walk, before any array
                    // read.
                    if (tempX < 0)
                        break;

                    if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                        _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        // Order inside each branch is fixed: first the selection record and
                        // effect, then the animation.
                        ShowParticle(tempX, cellPositionWhenMouseDrag.y);
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "map");
                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, cellPositionWhenMouseDrag.y);
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "mushroom");

                    }
                    else if (_model._map[tempX, cellPositionWhenMouseDrag.y] != null &&
                             _model._map[tempX, cellPositionWhenMouseDrag.y].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, cellPositionWhenMouseDrag.y].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, cellPositionWhenMouseDrag.y);
                        SetZoonyAnimationZuperSelected(tempX, cellPositionWhenMouseDrag.y, "slime");
                    }
                }

                tempX -= 1;
            }

        }
        else if (_actionState == ActionState.RemoveColumn)
        {
            // Column selection, with reach bluePower along y at fixed x, mirroring the
            // highlighting column walk.
            int tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < bluePower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY));
                    // A y at or above levelHeight is stored and then stops the forward column
                    // walk.
                    if (tempY >= _model.level.levelHeight)
                        break;

                    if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                        _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        // Each matching column cell gets its selection record and blue effect
                        // before its animation.
                        ShowParticle(cellPositionWhenMouseDrag.x, tempY);
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "map");
                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(cellPositionWhenMouseDrag.x, tempY);
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "mushroom");


                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(cellPositionWhenMouseDrag.x, tempY);
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "slime");
                    }
                }

                tempY += 1;
            }

            // The backward column walk starts again from the origin, which is already stored and
            // so skipped.
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < bluePower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(cellPositionWhenMouseDrag.x, tempY));
                    // A negative y ends the backward column walk after it is stored.
                    if (tempY < 0)
                        break;

                    if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                        _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(cellPositionWhenMouseDrag.x, tempY);
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "map");
                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(cellPositionWhenMouseDrag.x, tempY);
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "mushroom");

                    }
                    else if (_model._map[cellPositionWhenMouseDrag.x, tempY] != null &&
                             _model._map[cellPositionWhenMouseDrag.x, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[cellPositionWhenMouseDrag.x, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(cellPositionWhenMouseDrag.x, tempY);
                        SetZoonyAnimationZuperSelected(cellPositionWhenMouseDrag.x, tempY, "slime");
                    }
                }

                tempY -= 1;
            }
        }
        else if (_actionState == ActionState.RemoveDiagonal)
        {
            // Diagonal selection uses the same four walks of greenPower steps, in the same order,
            // as the highlighting method.
            int tempX = cellPositionWhenMouseDrag.x;
            int tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // The walk stops once either coordinate reaches its upper limit. Both grow on
                    // this walk.
                    if (tempX >= _model.level.levelWidth || tempY >= _model.level.levelHeight)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        // The green effect is spawned here because _actionState is RemoveDiagonal
                        // in this branch.
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");
                        
                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                             _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }


                }

                tempX += 1;
                tempY += 1;
            }

            // Both coordinates decrease on this walk. Its first step is the already stored origin.
            tempX = cellPositionWhenMouseDrag.x;
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // A negative x or y stores the position and then ends the walk.
                    if (tempX < 0 || tempY < 0)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");
                        
                    }
                    else if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                        _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }
                }

                tempX -= 1;
                tempY -= 1;
            }

            // x increases and y decreases, so the bounds test mixes levelWidth with zero.
            tempX = cellPositionWhenMouseDrag.x;
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // Stops on x at or past levelWidth, or on y below zero.
                    if (tempX >= _model.level.levelWidth || tempY < 0)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                        _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }
                }

                tempX += 1;
                tempY -= 1;
            }

            // Last diagonal walk: x decreases and y increases.
            tempX = cellPositionWhenMouseDrag.x;
            tempY = cellPositionWhenMouseDrag.y;
            for (int i = 0; i < greenPower; i++)
            {
                if (!allPositionsAvailable.Contains(new MathTools.IntVector2(tempX, tempY)))
                {
                    allPositionsAvailable.Add(new MathTools.IntVector2(tempX, tempY));
                    // Stops when x goes below zero or y reaches levelHeight. The stored
                    // out-of-range position stays in allPositionsAvailable.
                    if (tempX < 0 || tempY >= _model.level.levelHeight)
                        break;

                    if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "map");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                        _model._map[tempX, tempY].name.Contains("MushroomGrowing") &&
                        _model._mapOfGrowingObjects[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "mushroom");

                    }
                    else if (_model._map[tempX, tempY] != null &&
                             _model._map[tempX, tempY].name.Contains("SlimeGrowing") &&
                             _model._mapOfSlime[tempX, tempY].name.Contains("Zoony"))
                    {
                        ShowParticle(tempX, tempY);
                        SetZoonyAnimationZuperSelected(tempX, tempY, "slime");
                    }
                }

                // Final step of the fourth walk. Once all four have run, every cell reached on
                // both diagonals is recorded in allPositionsAvailable.
                tempX -= 1;
                tempY += 1;
            }
        }
    }
}
