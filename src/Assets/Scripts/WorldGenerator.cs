/*
 * Builds an endlessly rising tile world around the object carrying this component, one row at a
 * time. Start loads the prefabs, derives two special rows from the hero's length scale, and seeds
 * rows 0 and 1 with two passable columns. Each frame, Update first grows winding passable paths
 * until the top row is five rows above the object's row, then fills the 9x9 square around it with
 * unpassable tiles wherever no tile exists yet. Each new passable tile is stocked with boosters,
 * shields and spikeys whose mix depends on its row. GeneratedTiles records every cell so that no
 * cell is ever built twice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldGenerator : MonoBehaviour
{
    /// <summary>
    /// World size of a tile; tile (x, y) spans x*TileSize to (x+1)*TileSize horizontally, and
    /// likewise vertically.
    /// </summary>
    public float TileSize;
    public float ProbDirRight = 0.5f;
    public float ProbSplit = 0.1f;
    /// <summary>
    /// Relative weights for a path step of 0, 1 or 2 tiles; they are divided by their sum, which is
    /// 1.0 with the defaults.
    /// </summary>
    public float WeightMove0 = 0.55f;
    public float WeightMove1 = 0.3f;
    public float WeightMove2 = 0.15f;
    /// <summary>
    /// Item budget per passable tile, varied by up to plus or minus StuffPerTileVar.
    /// </summary>
    public float StuffPerTile = 4f;
    public float StuffPerTileVar = 1.2f;
    /// <summary>
    /// Budget cost of one spikey; boosters and shields cost 1, so a budget buys more spikeys than
    /// other items.
    /// </summary>
    public float SpikeyStuffWeight = 0.66f;
    /// <summary>
    /// Minimum world distance between item offsets on the same tile.
    /// </summary>
    public float MinDistanceBetweenObjects = 4;

    // Prefabs
    private UnityEngine.Object ObjectUnpassableTile;
    private UnityEngine.Object ObjectBooster;
    private UnityEngine.Object ObjectBigBooster;
    private UnityEngine.Object ObjectShield;
    private UnityEngine.Object ObjectSpikey;
    private UnityEngine.Object ObjectMeteoriteSpawner;

    // Internal variables
    private Dictionary<int, Dictionary<int, bool>> GeneratedTiles;
    /// <summary>
    /// Largest passable x seen in each row.
    /// </summary>
    private Dictionary<int, int> RowRightEdge;
    /// <summary>
    /// X positions of path heads in row GeneratedHeight; the next row grows from these.
    /// </summary>
    private HashSet<int> OpenEnds;
    private int GeneratedHeight;
    private int BigBoosterHeight;
    private int MeteoriteRow;
    /// <summary>
    /// Static, so the suffixes keep counting across all generator instances.
    /// </summary>
    private static int NextObjectID = 0;

    // Use this for initialization
    void Start()
    {
        ObjectUnpassableTile = Resources.Load("UnpassableTile");
        ObjectBooster = Resources.Load("Booster");
        ObjectBigBooster = Resources.Load("Booster2");
        ObjectShield = Resources.Load("shield");
        ObjectSpikey = Resources.Load("Spikey");
        ObjectMeteoriteSpawner = Resources.Load("MeteoriteSpawner");

        GeneratedTiles = new Dictionary<int, Dictionary<int, bool>>();
        RowRightEdge = new Dictionary<int, int>();
        OpenEnds = new HashSet<int>();
        GeneratedHeight = -1;

        float HeroLenToMeters = GameObject.FindGameObjectWithTag("Hero")
            .GetComponent<AltitudeScripture>().LenToMeters * 100;

        // Example: if HeroLenToMeters is 10 and TileSize is 20, then 1800/10/20 + 1 gives row 10,
        // and 3600/10/20 - 1 gives a MeteoriteRow of 17.
        BigBoosterHeight = (int)((1800 / HeroLenToMeters) / TileSize) + 1;
        MeteoriteRow = (int)((3600 / HeroLenToMeters) / TileSize) - 1;

        // Starting bottom row
        for (int x = -1; x <= 0; x++)
        {
            // Rows 0 and 1 fall in the y < 5 case, so they get only boosters.
            GeneratePassableTile(x, 0);
            GeneratePassableTile(x, 1);

            OpenEnds.Add(x);
        }
        // Row 1 is complete, so the first GenerateNextRow call builds row 2.
        GeneratedHeight = 1;
    }

    // Update is called once per frame
    void Update()
    {
        int CenterIndexX = (int)(transform.position.x / TileSize);
        int CenterIndexY = (int)(transform.position.y / TileSize);

        // Generate new levels if required
        for (int i = GeneratedHeight; i <= CenterIndexY + 4; i++)
        {
            // GenerateNextRow raises GeneratedHeight along with i. Example: from height 1 with
            // CenterIndexY 0, it runs for rows 2 to 5. The top row then ends one row above the
            // square filled below.
            GenerateNextRow();
        }

        // Generate unpassable tiles to make sure there are no holes in the ground
        for (int Delta1 = -4; Delta1 <= 4; Delta1++)
            for (int Delta2 = -4; Delta2 <= 4; Delta2++)
            {
                // Runs after the rows are grown and reaches only CenterIndexY + 4, so it never
                // claims a cell that a path might still need. Cells that paths already took are
                // skipped.
                GenerateTile(CenterIndexX + Delta1, CenterIndexY + Delta2);
            }
    }

    // Create new row of passable tiles on top of GeneratedHeight
    void GenerateNextRow()
    {
        GeneratedHeight++;

        HashSet<int> NewOpenEnds = new HashSet<int>();
        // Each head grows on its own. Heads that land on the same x merge, because NewOpenEnds is
        // a set.
        foreach (int i in OpenEnds)
        {
            bool canSplit = false;
            // The direction is picked once per head; a split retries with the opposite direction.
            int direction = UnityEngine.Random.value < ProbDirRight ? 1 : -1;

            bool repeatForSplit = true;
            while (repeatForSplit)
            {
                repeatForSplit = false;
                int dir = direction;

                // Choose move according to weights
                float choice = UnityEngine.Random.value * (WeightMove0 + WeightMove1 + WeightMove2);
                // With the defaults, a choice below 0.55 stays in place, below 0.85 moves one
                // tile, and otherwise moves two.
                if (choice < WeightMove0)
                {
                    dir *= 0;
                }
                else if (choice < WeightMove0 + WeightMove1)
                {
                    dir *= 1;
                }
                else
                {
                    dir *= 2;
                }

                // Create this move
                if (dir >= 0)
                {
                    // Fills every cell from i to i + dir in the new row, so the path stays
                    // connected. Example: i = 3 and dir = 2 fill 3, 4 and 5, and the new head is
                    // 5.
                    for (int j = i; j <= i + dir; j++)
                        GeneratePassableTile(j, GeneratedHeight);
                }
                // Same thing but different direction
                else
                {
                    for (int j = i; j >= i + dir; j--)
                        GeneratePassableTile(j, GeneratedHeight);
                }
                NewOpenEnds.Add(i + dir);

                // In case of split generate another path in reversed direction
                if ((!canSplit) && Math.Abs(dir) > 0 && UnityEngine.Random.value < ProbSplit)
                {
                    canSplit = true;
                    direction *= -1;
                    repeatForSplit = true;
                }
            }
        }

        OpenEnds = NewOpenEnds;

        // Generate meteorite spawner
        if (GeneratedHeight == MeteoriteRow || GeneratedHeight == MeteoriteRow - 1)
        {
            GameObject Instance = (GameObject)Instantiate(ObjectMeteoriteSpawner,
                new Vector3((GetRowRightEdge(GeneratedHeight) + 2) * TileSize,
                    (GeneratedHeight + 0.5f) * TileSize, 0), Quaternion.identity);
            Instance.GetComponent<MeteoriteSpawnification>().FastForward(90);
        }
    }

    // Generate tile with given coordinates
    void GenerateTile(int x, int y)
    {
        // Rows below 0 are never filled.
        if (y < 0)
        {
            return;
        }

        GenerateUnpassableTile(x, y);
    }

    void GeneratePassableTile(int x, int y)
    {
        // An existing cell, passable or not, is never replaced and gets no new items.
        if (TileExists(x, y))
        {
            return;
        }
        AddTile(x,y,true);
        SetRowRightEdge(y, x);

        // Generate stuff on it
        float GlobalStuff = StuffPerTile + UnityEngine.Random.Range(-StuffPerTileVar, StuffPerTileVar);

        float BoosterWeight, ShieldWeight, SpikeyWeight;

        // The branches are tested in order, so if MeteoriteRow - 3 is 7 or lower, the early-row
        // cases take those rows.
        if (y < 5)
        {
            BoosterWeight = 1;
            ShieldWeight = 0;
            SpikeyWeight = 0;
        }
        else if (y == 5)
        {
            BoosterWeight = 0;
            ShieldWeight = 1;
            SpikeyWeight = 0;
        }
        else if (y == 6)
        {
            BoosterWeight = 0;
            ShieldWeight = 0;
            SpikeyWeight = 1;
            GlobalStuff *= 0.7f;
        }
        else if (y == 7)
        {
            BoosterWeight = 0.1f;
            ShieldWeight = 0.1f;
            SpikeyWeight = 1.0f;
        }
        else if (y == MeteoriteRow - 3)
        {
            BoosterWeight = 1;
            ShieldWeight = 2.5f;
            SpikeyWeight = 1.5f;
        }
        else if (y == MeteoriteRow - 2)
        {
            BoosterWeight = 0;
            ShieldWeight = 1;
            SpikeyWeight = 0;
        }
        else if (y == MeteoriteRow - 1 || y == MeteoriteRow)
        {
            BoosterWeight = 0;
            ShieldWeight = 0;
            SpikeyWeight = 1;
            // Fixed budget: 1.5, then 0.84, then 0.18, then -0.48 gives exactly three spikeys.
            GlobalStuff = 1.5f;
        }
        else
        {
            BoosterWeight = 1;
            ShieldWeight = 0.3f;
            SpikeyWeight = 1.5f;
        }
        int BoosterCount = 0;
        int ShieldCount = 0;
        int SpikeyCount = 0;

        // Runs while the budget is at least 0, so the last item can push it below zero. Example: a
        // budget of 2.8 with only boosters goes 1.8, 0.8, -0.2 and gives three boosters.
        while (GlobalStuff >= 0)
        {
            float choice = UnityEngine.Random.value * (BoosterWeight + ShieldWeight + SpikeyWeight);
            if (choice < BoosterWeight)
            {
                BoosterCount++;
                GlobalStuff -= 1;
            }
            else if (choice < BoosterWeight + ShieldWeight)
            {
                ShieldCount++;
                GlobalStuff -= 1;
            }
            else if (choice < BoosterWeight + ShieldWeight + SpikeyWeight)
            {
                SpikeyCount++;
                GlobalStuff -= SpikeyStuffWeight;
            }
        }

        // Shared by all three item kinds on this tile, so the spacing applies across kinds. The
        // entries are offsets from the tile's lower-left corner.
        List<Vector2> UsedPositions = new List<Vector2>();

        // Generate stuff
        for (int i = 0; i < BoosterCount; i++)
        {
            Vector2 GoodPosition = FindGoodPosition(UsedPositions, y == 0);

            // Rows at or above BigBoosterHeight use the big booster prefab.
            GameObject Instance = (GameObject)Instantiate(
                y < BigBoosterHeight ? ObjectBooster : ObjectBigBooster,
                new Vector3(x * TileSize + GoodPosition.x,
                y * TileSize + GoodPosition.y, 0), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)));
            // Appends a running number so each instance gets its own name.
            Instance.name += NextObjectID;
            NextObjectID++;
        }
        for (int i = 0; i < ShieldCount; i++)
        {
            Vector2 GoodPosition = FindGoodPosition(UsedPositions, y == 0);

            GameObject Instance = (GameObject)Instantiate(ObjectShield,
                new Vector3(x * TileSize + GoodPosition.x,
                y * TileSize + GoodPosition.y, 0), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)));
            Instance.name += NextObjectID;
            NextObjectID++;
        }
        for (int i = 0; i < SpikeyCount; i++)
        {
            Vector2 GoodPosition = FindGoodPosition(UsedPositions, y == 0);

            GameObject Instance = (GameObject)Instantiate(ObjectSpikey,
                new Vector3(x * TileSize + GoodPosition.x,
                y * TileSize + GoodPosition.y, 0), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)));
            Instance.name += NextObjectID;
            NextObjectID++;
        }
    }

    Vector2 FindGoodPosition(List<Vector2> UsedPositions, bool isBottomRow)
    {
        // Makes up to 50 random tries inside the middle 80% of the tile. On the bottom row, the
        // lowest allowed offset rises to 0.6*TileSize.
        for(int i=0; i<50; i++)
        {
            Vector2 ProposedPosition = new Vector2(
                UnityEngine.Random.Range(TileSize * 0.1f, TileSize * 0.9f),
                UnityEngine.Random.Range(TileSize * 0.1f + (isBottomRow ? TileSize * 0.5f : 0), TileSize * 0.9f));
            if (!BadPosition(ProposedPosition, UsedPositions))
            {
                UsedPositions.Add(ProposedPosition);
                return ProposedPosition;
            }
        }
        Debug.LogWarning("World generator: could not find good position.");
        // The fallback puts the item at the tile's corner and does not record it, so later items
        // are not kept away from it.
        return Vector2.zero;
    }

    bool BadPosition(Vector2 ProposedPosition, List<Vector2> UsedPositions)
    {
        foreach (Vector2 UsedPosition in UsedPositions)
        {
            Vector2 diff = (UsedPosition - ProposedPosition);
            // The check is strict, so a distance exactly equal to MinDistanceBetweenObjects is
            // allowed.
            if (diff.magnitude < MinDistanceBetweenObjects) return true;
        }
        return false;
    }

    void GenerateUnpassableTile(int x, int y)
    {
        if (TileExists(x, y))
        {
            return;
        }
        AddTile(x, y, false);

        // Places the tile at the centre of its cell.
        Vector3 position = new Vector3(x * TileSize + TileSize / 2, y * TileSize + TileSize / 2, 0);
        GameObject tile = (GameObject)Instantiate(ObjectUnpassableTile, position, Quaternion.identity);
        UnpassableTile unpassableTile = tile.GetComponent<UnpassableTile>();
        unpassableTile.Initiate(TileSize);
    }

    // Add tile to existing generated tiles
    void AddTile(int x, int y, bool Passable)
    {
        Dictionary<int, bool> column;
        if (GeneratedTiles.TryGetValue(x, out column))
        {
            // Dictionary.Add throws on a duplicate key, which is why both tile builders check
            // TileExists first.
            column.Add(y, Passable);
        }
        else
        {
            Dictionary<int, bool> newColumn = new Dictionary<int, bool>();
            newColumn.Add(y, Passable);
            GeneratedTiles.Add(x, newColumn);
        }
    }

    // Returns true if tile with given coordinates already exists
    bool TileExists(int x, int y)
    {
        Dictionary<int, bool> column;
        if (GeneratedTiles.TryGetValue(x, out column))
        {
            return column.ContainsKey(y);
        }
        else
        {
            return false;
        }
    }

    // Methods to get and set row bound
    int GetRowRightEdge(int y)
    {
        if (RowRightEdge.ContainsKey(y))
        {
            return RowRightEdge[y];
        }
        else
        {
            // Returned for rows with no passable tile; SetRowRightEdge's Math.Max then keeps any x
            // above -100.
            return -100;
        }
    }
    void SetRowRightEdge(int y, int x)
    {
        RowRightEdge[y] = Math.Max(GetRowRightEdge(y), x);
    }
}
