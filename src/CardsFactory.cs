/*
 * Maps integer keys to card prefabs and hands out card instances from a shared pool of capacity
 * 512. Cards can be requested by key, at random, or as a copy of an existing card. Awake also
 * publishes the factory as the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CardPrefabInformation
{
  public GameObject card;
  public int key;
}

public class CardsFactory : MonoBehaviour
{

  public CardPrefabInformation[] cards;
  private Dictionary<int, GameObject> cardsByKey;
  private Pool<Card> pool;

  public static CardsFactory Instance { get; private set; }

  protected void Awake()
  {
    pool = new Pool<Card>(512);

    Instance = this;
    cardsByKey = new Dictionary<int, GameObject>();

    foreach (var cardInformation in cards)
    {
      // If keys repeat, the later entry replaces the earlier one.
      cardsByKey[cardInformation.key] = cardInformation.card;
    }
  }

  public Card CopyCard(Card card)
  {
    // Uses the card's Prefab, so the copy comes from the same prefab as the original.
    return pool.GetObject(card.Prefab);
  }

  public Card GetCardByKey(int key)
  {
    GameObject prefab;

    if (cardsByKey.TryGetValue(key, out prefab))
    {
      return pool.GetObject(prefab);
    }

    // An unknown key logs a warning and returns null, so callers get no card.
    Debug.LogWarning("Couldn't find card with key " + key);

    return null;
  }

  public Card GetRandomCard()
  {
    // Picks any entry in the serialized array, whatever its key.
    CardPrefabInformation cardPrefabInformation = cards.SelectRandomValue();
    return pool.GetObject(cardPrefabInformation.card); 
  }
}
