CREATE TABLE Node (
    NodeID integer PRIMARY KEY,
    Mode integer NOT NULL,
    NodeName text NOT NULL,
    Location text NOT NULL,
    BacnetID text NOT NULL,
    Status text NOT NULL,
    UserID text NOT NULL,
    IsDeadband boolean NOT NULL
);
