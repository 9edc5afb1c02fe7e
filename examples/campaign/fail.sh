#!/bin/sh
echo "expected 42, got 41" >&2
exit 1
