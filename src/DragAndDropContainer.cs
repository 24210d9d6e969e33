using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds draggables in an ordered list of seats, one draggable per seat.
/// </summary>
public class DragAndDropContainer : MonoBehaviour
{
    //Receptáculo de um draggable
    [Serializable]
    public class Seat
    {
        public Transform place;                
        public DragAndDropDraggable draggable;

        public bool Available {  get { return draggable == null; } }
    }

    [SerializeField]
    private List<Seat> seats;

    //organizar colocando os draggables mais pra esquerda
    [SerializeField]
    private bool organize;

    //Retorna a refencia do draggable do seat
    public DragAndDropDraggable GetDraggable (int seatIndex)
    {
        return seats[seatIndex].draggable;
    }

    /// <summary>
    /// Recebe a posição do seat 
    /// </summary>
    /// <param name="draggable">Draggable que recebeu a posição</param>
    public Vector2 GetSeat (DragAndDropDraggable draggable)
    {
        //Verifica se está em um seat
        Seat seat = seats.Find(s => s.draggable == draggable);

        //caso esteja em um seat, retorna sua posição
        if (seat != null)
        {
            return seat.place.position;
        }

        //Caso não esteja em um seat, procura um seat vazio.
        for (int i = seats.Count - 1; i >= 0; i--)
        {
            if (seats[i].Available)
            {
                //Achou
                seat = seats[i];
            }
        }

        //Caso encontrou um seat vazio, ocupa o seat e retorna sua posição
        if (seat != null)
        {
           seat.draggable = draggable;

            return seat.place.position;
        }

        //Caso todos os seats estejam preenchidos ejete o mais antigo
        for(int i = 0; i < seats.Count; i++)
        {
            // Index 0 never reaches the else branch when occupied, so seats[i - 1] is only read
            // for i ≥ 1. Since every seat is full here, the first branch always runs for i 0.
            if(i == 0 && !seats[i].Available)
            {
                seats[i].draggable.ReturnToBase();
                // With organize, leaving the seat has already moved the others down and freed the
                // last seat.
                if (organize)
                    break;
                seats[i].draggable = null;
            }
            else
            {  
                seats[i - 1].draggable = seats[i].draggable;
                seats[i].draggable = null;
            }
        }

        seats[seats.Count - 1].draggable = draggable;
        //Retorna a posição do último seat
        return seats[seats.Count - 1].place.position;
    }

    /// <summary>
    /// Tira o draggable do seat
    /// </summary>
    public void LeaveSeat (DragAndDropDraggable draggable)
    {
        //Verifica em que seat o draggable está
        Seat seat = seats.Find(s => s.draggable == draggable);

        //caso esteja em um seat, retira o draggable do seat e organiza o container se assim configurado
        if (seat != null)
        {
            seat.draggable = null;
        }

        if (organize) 
        {
            Organize();
        }
    }

    /// <summary>
    /// Shifts draggables toward lower seats to close gaps, smoothly repositioning each one that
    /// moves.
    /// </summary>
    private void Organize ()
    {
        for (int i = 0; i < seats.Count; i++)
        {
            //Seat vazio
            if (seats[i].Available)
            {
                //Procura o próximo seat não vazio e organiza os draggables
                for (int j = i; j < seats.Count; j++)
                {
                    if (j != i)
                    {
                        seats[j - 1].draggable = seats[j].draggable;
                        seats[j].draggable = null;

                        if(seats[j - 1].draggable != null)
                        {
                            seats[j - 1].draggable.ResetSmooth();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// O tamanho do container (Recupera o component RectTransform e o rect dele)
    /// </summary>
    public Rect Rect
    {
        get
        {
            return GetComponent<RectTransform>().rect;
        }
    }

    /// <summary>
    /// Recupera o número de objetos que há no container
    /// </summary>
    public int Count
    {
        // Number of occupied seats; 0 for an empty container.
        get
        {
            int count = 0;
            seats.ForEach (s => count += s.Available ? 0 : 1);

            return count;
        }
    }
}
